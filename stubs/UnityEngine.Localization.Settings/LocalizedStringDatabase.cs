// Stand-in for UnityEngine.Localization.Settings.LocalizedStringDatabase: looks texts up in string tables (from the custom TableProvider, else the in-memory store the start fills), caches the tables, falls back to the first locale, and gives the key back when an entry is missing.
using System.Collections.Generic;
using UnityEngine.Localization.SmartFormat;
using UnityEngine.Localization.SmartFormat.PersistentVariables;
using UnityEngine.Localization.Tables;
using UnityEngine.ResourceManagement.AsyncOperations;

namespace UnityEngine.Localization.Settings
{
    public class LocalizedStringDatabase
    {
        private readonly Dictionary<string, StringTable> cache = new Dictionary<string, StringTable>();

        public ITableProvider TableProvider { get; set; }

        private static string CacheKey(string table, Locale locale)
        {
            return table + "\n" + (locale != null ? locale.Identifier.Code : "");
        }

        public StringTable GetTable(TableReference tableReference, Locale locale = null)
        {
            if (locale == null) locale = LocalizationSettings.SelectedLocale;
            string name = tableReference.TableCollectionName;
            string key = CacheKey(name, locale);
            StringTable table;
            if (cache.TryGetValue(key, out table) && table != null) return table;
            table = null;
            if (TableProvider != null)
            {
                AsyncOperationHandle<StringTable> handle = TableProvider.ProvideTableAsync<StringTable>(name, locale);
                if (handle.IsValid()) table = handle.Result;
            }
            if (table == null) table = UnityStub.LocalizationStore.BuildTable(name, locale);
            if (table != null) cache[key] = table;
            return table;
        }

        public string GetLocalizedString(TableReference tableReference, TableEntryReference tableEntryReference, Locale locale = null)
        {
            return GetLocalizedString(tableReference, tableEntryReference, null, null, locale);
        }

        public string GetLocalizedString(TableReference tableReference, TableEntryReference tableEntryReference, IList<object> arguments, Locale locale = null)
        {
            return GetLocalizedString(tableReference, tableEntryReference, null, arguments, locale);
        }

        internal string GetLocalizedString(TableReference tableReference, TableEntryReference tableEntryReference, IDictionary<string, IVariable> variables, IList<object> arguments, Locale locale)
        {
            if (locale == null) locale = LocalizationSettings.SelectedLocale;
            StringTableEntry entry = FindEntry(tableReference, tableEntryReference, locale);
            // As with a fallback locale: the first available locale fills a gap in the selected one.
            if (entry == null && LocalizationSettings.AvailableLocales.Locales.Count > 0)
            {
                Locale fallback = LocalizationSettings.AvailableLocales.Locales[0];
                if (!ReferenceEquals(fallback, locale)) entry = FindEntry(tableReference, tableEntryReference, fallback);
            }
            // By default Unity's database answers a missing entry with a "No translation found"
            // message that names the key and the table, and it can be set to behave otherwise.
            // This stub always returns the bare key.
            if (entry == null) return tableEntryReference.Key;
            return Smart.Format(entry.Value, variables, arguments);
        }

        private StringTableEntry FindEntry(TableReference tableReference, TableEntryReference tableEntryReference, Locale locale)
        {
            StringTable table = GetTable(tableReference, locale);
            StringTableEntry entry = table != null ? table.GetEntry(tableEntryReference.Key) : null;
            return entry != null && entry.Value != null ? entry : null;
        }

        /// <summary>Drops the cached table, so the next look-up asks the provider again.</summary>
        public void ReleaseTable(TableReference tableReference, Locale locale = null)
        {
            string name = tableReference.TableCollectionName;
            if (locale != null)
            {
                cache.Remove(CacheKey(name, locale));
                return;
            }
            foreach (string k in new List<string>(cache.Keys))
            {
                if (k.StartsWith(name + "\n")) cache.Remove(k);
            }
        }
    }
}
