/*
 * Keeps mod strings in memory as table, then key, then locale code to text, for use as a Unity
 * Localization table provider. Entries are added whole per key, and a value is picked for a locale
 * by a fixed fallback order.
 */
using System;
using System.Collections.Generic;
using UnityEngine.Localization;
using UnityEngine.Localization.Settings;
using UnityEngine.Localization.Tables;
using UnityEngine.ResourceManagement;

[Serializable]
public partial class RuntimeModStringTableProvider : ITableProvider
{
    private static readonly ResourceManager ResourceManager = new ResourceManager();
    /// <summary>
    /// Nesting is table name to key to locale code to text.
    /// </summary>
    private readonly Dictionary<string, Dictionary<string, Dictionary<string, string>>> tables = new Dictionary<string, Dictionary<string, Dictionary<string, string>>>();

    public ITableProvider FallbackProvider { get; set; }

    public IEnumerable<string> TableNames => tables.Keys;

    public void Clear()
    {
        tables.Clear();
    }

    public void AddEntry(string table, string key, Dictionary<string, string> localizedValues)
    {
        if (!tables.TryGetValue(table, out Dictionary<string, Dictionary<string, string>> entries))
        {
            entries = new Dictionary<string, Dictionary<string, string>>();
            tables[table] = entries;
        }

        // The values are copied so later changes to the caller's dictionary have no effect; adding
        // an existing key replaces its entry.
        entries[key] = new Dictionary<string, string>(localizedValues);
    }

    /// <summary>
    /// Fallback order: exact code, then the language part before the dash, then "en", then the
    /// first non-empty value in dictionary order, else an empty string; for "ru-RU" with only "ru"
    /// and "en" present, "ru" wins.
    /// </summary>
    private static string SelectLocalizedValue(Dictionary<string, string> localizedValues, string localeCode)
    {
        if (localizedValues.TryGetValue(localeCode, out string value) && !string.IsNullOrEmpty(value)) return value;

        string languageCode = localeCode.Split('-')[0];
        if (localizedValues.TryGetValue(languageCode, out value) && !string.IsNullOrEmpty(value)) return value;
        if (localizedValues.TryGetValue("en", out value) && !string.IsNullOrEmpty(value)) return value;

        foreach (KeyValuePair<string, string> item in localizedValues)
        {
            if (!string.IsNullOrEmpty(item.Value)) return item.Value;
        }

        return string.Empty;
    }
}
