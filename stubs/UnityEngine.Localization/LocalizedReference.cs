// Stand-in for UnityEngine.Localization.LocalizedReference: the table and entry a localized value is read from.
using System;
using UnityEngine.Localization.Tables;

namespace UnityEngine.Localization
{
    [Serializable]
    public abstract class LocalizedReference
    {
        [SerializeField] private TableReference m_TableReference;
        [SerializeField] private TableEntryReference m_TableEntryReference;

        public TableReference TableReference
        {
            get { return m_TableReference; }
            set { m_TableReference = value; ForceUpdate(); }
        }

        public TableEntryReference TableEntryReference
        {
            get { return m_TableEntryReference; }
            set { m_TableEntryReference = value; ForceUpdate(); }
        }

        public bool IsEmpty
        {
            get { return m_TableReference.IsEmpty || m_TableEntryReference.IsEmpty; }
        }

        protected virtual void ForceUpdate() { }

        public override string ToString()
        {
            return "[" + m_TableReference.TableCollectionName + "]" + m_TableEntryReference.Key;
        }
    }
}
