// Stand-in for UnityEngine.Localization.Tables.TableReference: names a string table by its collection name.
using System;

namespace UnityEngine.Localization.Tables
{
    [Serializable]
    public struct TableReference : IEquatable<TableReference>
    {
        /// <summary>
        /// Holds only a collection name; Unity's reference can also name a table by its GUID.
        /// </summary>
        [SerializeField] private string m_TableCollectionName;

        public string TableCollectionName { get { return m_TableCollectionName ?? string.Empty; } }

        public bool IsEmpty { get { return string.IsNullOrEmpty(m_TableCollectionName); } }

        public static implicit operator TableReference(string tableCollectionName)
        {
            TableReference r = new TableReference();
            r.m_TableCollectionName = tableCollectionName;
            return r;
        }

        public bool Equals(TableReference other) { return TableCollectionName == other.TableCollectionName; }
        public override bool Equals(object obj) { return obj is TableReference && Equals((TableReference)obj); }
        public override int GetHashCode() { return TableCollectionName.GetHashCode(); }
        public override string ToString() { return "TableReference(" + TableCollectionName + ")"; }
    }
}
