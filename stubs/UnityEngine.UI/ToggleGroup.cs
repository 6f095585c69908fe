// Stand-in for UnityEngine.UI.ToggleGroup: keeps at most one of its registered toggles on.
using System.Collections.Generic;
using System.Linq;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class ToggleGroup : UIBehaviour
    {
        [SerializeField] private bool m_AllowSwitchOff;
        protected List<Toggle> m_Toggles = new List<Toggle>();

        public bool allowSwitchOff
        {
            get { return m_AllowSwitchOff; }
            set { m_AllowSwitchOff = value; }
        }

        protected virtual void Start()
        {
            EnsureValidState();
        }

        protected virtual void OnEnable()
        {
            EnsureValidState();
        }

        /// <summary>Without allowSwitchOff one toggle must be on (the first registered one is turned on); never more than one.</summary>
        public void EnsureValidState()
        {
            if (!m_AllowSwitchOff && !AnyTogglesOn() && m_Toggles.Count != 0)
            {
                m_Toggles[0].isOn = true;
                NotifyToggleOn(m_Toggles[0]);
            }
            List<Toggle> active = ActiveToggles().ToList();
            if (active.Count > 1)
            {
                Toggle first = active[0];
                foreach (Toggle t in active)
                {
                    if (t == first) continue;
                    t.isOn = false;
                }
            }
        }

        /// <summary>
        /// Unity throws an ArgumentException when the toggle is not registered in this group; this
        /// stub does not check and just switches every other registered toggle off.
        /// </summary>
        public void NotifyToggleOn(Toggle toggle, bool sendCallback = true)
        {
            foreach (Toggle t in m_Toggles.ToArray())
            {
                if (t == toggle) continue;
                if (sendCallback) t.isOn = false;
                else t.SetIsOnWithoutNotify(false);
            }
        }

        public void UnregisterToggle(Toggle toggle)
        {
            m_Toggles.Remove(toggle);
        }

        public void RegisterToggle(Toggle toggle)
        {
            if (!m_Toggles.Contains(toggle)) m_Toggles.Add(toggle);
        }

        public bool AnyTogglesOn()
        {
            return m_Toggles.Any(t => t.isOn);
        }

        public IEnumerable<Toggle> ActiveToggles()
        {
            return m_Toggles.Where(t => t.isOn);
        }
    }
}
