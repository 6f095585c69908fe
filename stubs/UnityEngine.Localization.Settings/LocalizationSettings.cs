// Stand-in for UnityEngine.Localization.Settings.LocalizationSettings: the selected and available locales and the string database; initialisation is done at once.
using System;
using UnityEngine.ResourceManagement;
using UnityEngine.ResourceManagement.AsyncOperations;

namespace UnityEngine.Localization.Settings
{
    public class LocalizationSettings
    {
        private static LocalizationSettings instance;
        private static LocalizedStringDatabase stringDatabase;
        private static LocalesProvider availableLocales;
        private static Locale selectedLocale;

        public static LocalizationSettings Instance
        {
            get { return instance ?? (instance = new LocalizationSettings()); }
        }

        public static event Action<Locale> SelectedLocaleChanged;

        public static AsyncOperationHandle<LocalizationSettings> InitializationOperation
        {
            get { return new ResourceManager().CreateCompletedOperation(Instance, null); }
        }

        public static LocalizedStringDatabase StringDatabase
        {
            get { return stringDatabase ?? (stringDatabase = new LocalizedStringDatabase()); }
            set { stringDatabase = value; }
        }

        public static ILocalesProvider AvailableLocales
        {
            get
            {
                if (availableLocales == null)
                {
                    availableLocales = new LocalesProvider();
                    foreach (string code in UnityStub.LocalizationStore.LocaleCodes) availableLocales.AddLocale(Locale.CreateLocale(code));
                }
                return availableLocales;
            }
        }

        /// <summary>The first available locale until one is chosen.</summary>
        public static Locale SelectedLocale
        {
            get
            {
                // Unity chooses the starting locale through its startup selectors, such as the
                // command line, player prefs, the system language or a specified locale. This stub
                // simply takes the first available locale.
                if (selectedLocale == null && AvailableLocales.Locales.Count > 0) selectedLocale = AvailableLocales.Locales[0];
                return selectedLocale;
            }
            set
            {
                if (ReferenceEquals(selectedLocale, value)) return;
                selectedLocale = value;
                if (SelectedLocaleChanged != null) SelectedLocaleChanged(value);
            }
        }

        /// <summary>Back to a fresh start: locales rebuilt from the store, nothing selected, no provider, no cached tables.</summary>
        internal static void ResetState()
        {
            stringDatabase = null;
            availableLocales = null;
            selectedLocale = null;
            SelectedLocaleChanged = null;
        }
    }
}
