// Stand-in for UnityEngine.Localization.Components.LocalizeStringEvent: a component that sends its localized string to its update-string event whenever it changes (the scene wires that event to a text).
using System;
using UnityEngine.Events;

namespace UnityEngine.Localization.Components
{
    /// <summary>
    /// Unity's component also exposes the update-string event as OnUpdateString and offers SetTable
    /// and SetEntry. This stub has none of these.
    /// </summary>
    public class LocalizeStringEvent : MonoBehaviour
    {
        [Serializable]
        public class StringUnityEvent : UnityEvent<string> { }

        [SerializeField] private LocalizedString m_StringReference = new LocalizedString();
        [SerializeField] private StringUnityEvent m_UpdateString = new StringUnityEvent();
        private bool subscribed;

        public LocalizedString StringReference
        {
            get { return m_StringReference; }
            set
            {
                if (subscribed) Unsubscribe();
                m_StringReference = value;
                if (isActiveAndEnabled) Subscribe();
            }
        }

        protected virtual void OnEnable()
        {
            Subscribe();
        }

        protected virtual void OnDisable()
        {
            Unsubscribe();
        }

        private void Subscribe()
        {
            if (subscribed || m_StringReference == null) return;
            subscribed = true;
            m_StringReference.StringChanged += UpdateString;
        }

        private void Unsubscribe()
        {
            if (!subscribed) return;
            subscribed = false;
            m_StringReference.StringChanged -= UpdateString;
        }

        public void RefreshString()
        {
            if (m_StringReference == null) return;
            UpdateString(m_StringReference.GetLocalizedString());
        }

        protected virtual void UpdateString(string value)
        {
            m_UpdateString.Invoke(value);
        }
    }
}
