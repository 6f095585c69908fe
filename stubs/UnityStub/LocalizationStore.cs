// Host-side store for the stand-in of Unity Localization: the texts (and assets) of each table and locale, which the start fills; the string database builds its default tables from here.
using System.Collections.Generic;
using UnityEngine.Localization;
using UnityEngine.Localization.Settings;
using UnityEngine.Localization.Tables;

namespace UnityStub
{
    public static class LocalizationStore
    {
        // locale code -> table -> key -> text
        private static readonly Dictionary<string, Dictionary<string, Dictionary<string, string>>> texts = new Dictionary<string, Dictionary<string, Dictionary<string, string>>>();
        private static readonly Dictionary<string, object> assets = new Dictionary<string, object>();
        private static readonly List<string> localeCodes = new List<string> { "en" };

        static LocalizationStore()
        {
            Engine.Resetting += Reset;
        }

        /// <summary>The codes of the available locales, in order (the index is what a language picker uses).</summary>
        public static IList<string> LocaleCodes { get { return localeCodes.AsReadOnly(); } }

        /// <summary>Sets the available locales; the first is selected until the game chooses.</summary>
        public static void SetLocales(params string[] codes)
        {
            localeCodes.Clear();
            localeCodes.AddRange(codes);
            LocalizationSettings.ResetState();
        }

        public static void Set(string localeCode, string table, string key, string text)
        {
            Dictionary<string, Dictionary<string, string>> tables;
            if (!texts.TryGetValue(localeCode, out tables)) texts[localeCode] = tables = new Dictionary<string, Dictionary<string, string>>();
            Dictionary<string, string> entries;
            if (!tables.TryGetValue(table, out entries)) tables[table] = entries = new Dictionary<string, string>();
            entries[key] = text;
            LocalizationSettings.StringDatabase.ReleaseTable(table);
        }

        public static void SetAsset(string localeCode, string table, string key, object asset)
        {
            assets[localeCode + "\n" + table + "\n" + key] = asset;
        }

        internal static object GetAsset(string table, string key, string localeCode)
        {
            object asset;
            return assets.TryGetValue(localeCode + "\n" + table + "\n" + key, out asset) ? asset : null;
        }

        /// <summary>Empties the store and puts the localization settings back to a fresh start (locale "en").</summary>
        public static void Reset()
        {
            texts.Clear();
            assets.Clear();
            localeCodes.Clear();
            localeCodes.Add("en");
            LocalizationSettings.ResetState();
        }

        /// <summary>The table of that name for that locale as stored; an empty table when nothing was stored.</summary>
        internal static StringTable BuildTable(string table, Locale locale)
        {
            string code = locale != null ? locale.Identifier.Code : (localeCodes.Count > 0 ? localeCodes[0] : "en");
            StringTable result = UnityEngine.ScriptableObject.CreateInstance<StringTable>();
            result.name = table + "_" + code;
            result.TableCollectionName = table;
            result.LocaleIdentifier = new LocaleIdentifier(code);
            Dictionary<string, Dictionary<string, string>> tables;
            Dictionary<string, string> entries;
            if (code != null && texts.TryGetValue(code, out tables) && tables.TryGetValue(table, out entries))
            {
                foreach (KeyValuePair<string, string> e in entries) result.AddEntry(e.Key, e.Value);
            }
            return result;
        }
    }
}
