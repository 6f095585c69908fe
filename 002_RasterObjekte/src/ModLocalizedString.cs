/*
 * Holds a table and key and resolves them through Unity's LocalizedString on each call, so the
 * text follows the locale selected at that moment.
 */
using System.Collections.Generic;
using UnityEngine.Localization;
using UnityEngine.Localization.SmartFormat.PersistentVariables;

public class ModLocalizedString
{
    public string Table { get; }
    public string Key { get; }

    public ModLocalizedString(string table, string key)
    {
        Table = table;
        Key = key;
    }

    public string GetLocalizedString()
    {
        return new LocalizedString(Table, Key).GetLocalizedString();
    }

    public string GetLocalizedString(List<string_T_mapper<float>> variables)
    {
        LocalizedString localized = new LocalizedString(Table, Key);
        if (variables == null) return localized.GetLocalizedString();

        for (int i = 0; i < variables.Count; i++)
        {
            // Each mapper entry becomes a local variable named by stringVar holding its float as
            // text, for smart-format placeholders.
            localized[variables[i].stringVar] = new StringVariable { Value = variables[i].variable.ToString() };
        }

        return localized.GetLocalizedString();
    }
}
