// Stand-in for UnityEngine.Localization.Settings.ILocalesProvider: the list of locales the game offers.
using System.Collections.Generic;

namespace UnityEngine.Localization.Settings
{
    public interface ILocalesProvider
    {
        List<Locale> Locales { get; }

        Locale GetLocale(LocaleIdentifier id);
    }
}
