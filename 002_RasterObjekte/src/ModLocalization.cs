/*
 * Puts a runtime string table provider in front of Unity Localization's string database, keeping
 * the database's previous provider as its fallback, so mod entries and built-in tables resolve
 * through one path. After entries change, the affected tables are released so the database drops
 * its cached copies and reloads them through the provider. It also resolves the current locale
 * code, falling back to the saved language.
 */
using System.Collections.Generic;
using UnityEngine.Localization;
using UnityEngine.Localization.Settings;
using UnityEngine.Localization.Tables;

public static class ModLocalization
{
    private static RuntimeModStringTableProvider tableProvider;

    /// <summary>
    /// Every table name is released before the entries are cleared so no cached table keeps serving
    /// removed mod strings.
    /// </summary>
    public static void Clear()
    {
        EnsureInstalled();
        if (tableProvider != null)
        {
            foreach (string table in tableProvider.TableNames)
            {
                ReleaseTable(table);
            }
        }
        tableProvider?.Clear();
    }

    public static void AddEntry(string table, string key, Dictionary<string, string> localizedValues)
    {
        if (string.IsNullOrEmpty(table) || string.IsNullOrEmpty(key) || localizedValues == null) return;

        EnsureInstalled();
        if (tableProvider == null) return;
        tableProvider.AddEntry(table, key, localizedValues);
        // Releasing after each add makes the next lookup rebuild the table with the new key.
        ReleaseTable(table);
    }

    private static void EnsureInstalled()
    {
        LocalizedStringDatabase database = LocalizationSettings.StringDatabase;
        if (database == null) return;

        if (tableProvider == null) tableProvider = new RuntimeModStringTableProvider();
        // The reference check reinstalls the provider if something replaced it, and keeps it from
        // becoming its own fallback.
        if (!ReferenceEquals(database.TableProvider, tableProvider))
        {
            tableProvider.FallbackProvider = database.TableProvider;
            database.TableProvider = tableProvider;
        }
    }

    public static string GetSelectedLocaleCode()
    {
        try
        {
            string localeCode = LocalizationSettings.SelectedLocale?.Identifier.Code;
            if (!string.IsNullOrEmpty(localeCode)) return localeCode;
        }
        catch
        {
        }

        // Used when no selected locale code is available or reading it throws: the saved Russian
        // language maps to "ru", anything else to "en".
        return MainMenuManager.saveData != null && MainMenuManager.saveData.language == E_Language.Russian ? "ru" : "en";
    }

    private static void ReleaseTable(string table)
    {
        try
        {
            LocalizationSettings.StringDatabase?.ReleaseTable(table, null);
        }
        catch
        {
        }
    }
}
