// Stand-in for UnityEngine.Localization.LocalizedAsset<TObject>: an asset named by table and key, loaded for the selected locale from the in-memory asset store (null when none was put there).
using System;

namespace UnityEngine.Localization
{
    [Serializable]
    public class LocalizedAsset<TObject> : LocalizedReference where TObject : Object
    {
        public TObject LoadAsset()
        {
            if (IsEmpty) return null;
            Locale locale = Settings.LocalizationSettings.SelectedLocale;
            return UnityStub.LocalizationStore.GetAsset(TableReference.TableCollectionName, TableEntryReference.Key, locale != null ? locale.Identifier.Code : null) as TObject;
        }
    }
}
