// Stand-in for UnityEngine.Localization.Tables.TableEntryReference: names an entry of a table by its key.
using System;

namespace UnityEngine.Localization.Tables
{
    [Serializable]
    public struct TableEntryReference : IEquatable<TableEntryReference>
    {
        /// <summary>
        /// Holds only a key; Unity's reference can also name an entry by its numeric id.
        /// </summary>
        [SerializeField] private string m_Key;

        public string Key { get { return m_Key ?? string.Empty; } }

        public bool IsEmpty { get { return string.IsNullOrEmpty(m_Key); } }

        public static implicit operator TableEntryReference(string key)
        {
            TableEntryReference r = new TableEntryReference();
            r.m_Key = key;
            return r;
        }

        public bool Equals(TableEntryReference other) { return Key == other.Key; }
        public override bool Equals(object obj) { return obj is TableEntryReference && Equals((TableEntryReference)obj); }
        public override int GetHashCode() { return Key.GetHashCode(); }
        public override string ToString() { return "TableEntryReference(" + Key + ")"; }
    }
}
