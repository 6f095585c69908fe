using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Localization;
using UnityEngine.Localization.Tables;
using UnityEngine.ResourceManagement.AsyncOperations;

public partial class RuntimeModStringTableProvider
{
    /// <summary>
    /// A string table held here is built for the asked locale, each entry resolved with
    /// SelectLocalizedValue; any other table comes from the fallback provider, or, without one,
    /// from the database's own loading (a default handle).
    /// </summary>
    public AsyncOperationHandle<TTable> ProvideTableAsync<TTable>(string tableCollectionName, Locale locale) where TTable : LocalizationTable
    {
        if (typeof(TTable) == typeof(StringTable) && tableCollectionName != null && tables.TryGetValue(tableCollectionName, out Dictionary<string, Dictionary<string, string>> entries))
        {
            StringTable table = ScriptableObject.CreateInstance<StringTable>();
            table.SharedData = ScriptableObject.CreateInstance<SharedTableData>();
            table.SharedData.TableCollectionName = tableCollectionName;
            table.LocaleIdentifier = locale.Identifier;
            foreach (KeyValuePair<string, Dictionary<string, string>> entry in entries)
            {
                table.AddEntry(entry.Key, SelectLocalizedValue(entry.Value, locale.Identifier.Code));
            }

            return ResourceManager.CreateCompletedOperation((TTable)(LocalizationTable)table, null);
        }

        if (FallbackProvider != null)
            return FallbackProvider.ProvideTableAsync<TTable>(tableCollectionName, locale);

        return default;
    }
}
