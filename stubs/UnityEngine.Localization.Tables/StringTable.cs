// Stand-in for UnityEngine.Localization.Tables.StringTable: the texts of one collection for one locale, by key.
using System.Collections.Generic;

namespace UnityEngine.Localization.Tables
{
    public class StringTable : LocalizationTable
    {
        private readonly Dictionary<string, StringTableEntry> entries = new Dictionary<string, StringTableEntry>();

        public StringTableEntry AddEntry(string key, string localized)
        {
            StringTableEntry entry;
            if (entries.TryGetValue(key, out entry)) entry.Value = localized;
            else entries[key] = entry = new StringTableEntry(this, key, localized);
            return entry;
        }

        public StringTableEntry GetEntry(string key)
        {
            StringTableEntry entry;
            return key != null && entries.TryGetValue(key, out entry) ? entry : null;
        }

        public bool RemoveEntry(string key)
        {
            return entries.Remove(key);
        }

        public StringTableEntry this[string key]
        {
            get { return GetEntry(key); }
        }

        public ICollection<StringTableEntry> Values { get { return entries.Values; } }

        public int Count { get { return entries.Count; } }
    }
}
