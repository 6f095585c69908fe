// Stand-in for UnityEngine.Localization.Settings.ITableProvider: a custom source of tables; a handle that is not valid means "use the default tables".
using UnityEngine.Localization.Tables;
using UnityEngine.ResourceManagement.AsyncOperations;

namespace UnityEngine.Localization.Settings
{
    public interface ITableProvider
    {
        AsyncOperationHandle<TTable> ProvideTableAsync<TTable>(string tableCollectionName, Locale locale) where TTable : LocalizationTable;
    }
}
