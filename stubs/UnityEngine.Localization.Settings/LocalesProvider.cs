// Stand-in for UnityEngine.Localization.Settings.LocalesProvider: the available locales, held in a list.
using System.Collections.Generic;

namespace UnityEngine.Localization.Settings
{
    public class LocalesProvider : ILocalesProvider
    {
        private readonly List<Locale> locales = new List<Locale>();

        public List<Locale> Locales { get { return locales; } }

        public Locale GetLocale(LocaleIdentifier id)
        {
            foreach (Locale l in locales) if (l != null && l.Identifier.Code == id.Code) return l;
            return null;
        }

        public void AddLocale(Locale locale)
        {
            if (locale != null && !locales.Contains(locale)) locales.Add(locale);
        }
    }
}
