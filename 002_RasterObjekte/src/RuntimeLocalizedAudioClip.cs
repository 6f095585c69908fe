/*
 * Picks a voice clip for a locale from a list of locale-tagged clips, choosing at random among
 * equal candidates. Lookup falls back in three steps: clips tagged with the normalized locale,
 * then "en", then any non-null clip.
 */
using System.Collections.Generic;
using UnityEngine;

public class RuntimeLocalizedAudioClip
{
    public RuntimeLocalizedAudioClip(string localeCode, AudioClip clip)
    {
        LocaleCode = localeCode;
        Clip = clip;
    }

    public string LocaleCode { get; }
    public AudioClip Clip { get; }

    public static AudioClip SelectClip(List<RuntimeLocalizedAudioClip> clips)
    {
        // Uses the locale currently selected through ModLocalization.
        return SelectClipForLocale(clips, ModLocalization.GetSelectedLocaleCode());
    }

    public static AudioClip SelectClipForLocale(List<RuntimeLocalizedAudioClip> clips, string localeCode)
    {
        if (clips == null || clips.Count == 0)
            return null;

        // Only "ru" and "en" are recognized: "ru-RU" becomes "ru", while "de" or null becomes
        // "en", so the second step then repeats the first.
        string normalizedLocale = NormalizeSupportedLocale(localeCode);

        AudioClip localizedClip = SelectRandomClipForLocale(clips, normalizedLocale);
        if (localizedClip != null)
            return localizedClip;

        localizedClip = SelectRandomClipForLocale(clips, "en");
        if (localizedClip != null)
            return localizedClip;

        // Clips tagged with any other code, such as "de", are reached only here.
        List<AudioClip> anyTranslatedOrNeutral = new List<AudioClip>();
        for (int i = 0; i < clips.Count; i++)
        {
            if (clips[i].Clip != null)
                anyTranslatedOrNeutral.Add(clips[i].Clip);
        }

        return SelectRandom(anyTranslatedOrNeutral);
    }

    private static string NormalizeSupportedLocale(string localeCode)
    {
        if (string.IsNullOrEmpty(localeCode) || !localeCode.StartsWith("ru"))
            return "en";

        return "ru";
    }

    private static AudioClip SelectRandomClipForLocale(List<RuntimeLocalizedAudioClip> clips, string localeCode)
    {
        List<AudioClip> candidates = new List<AudioClip>();
        for (int i = 0; i < clips.Count; i++)
        {
            // Null clips are skipped, and codes must match exactly, so "ru-RU" tags never match.
            if (clips[i].Clip != null && clips[i].LocaleCode == localeCode)
                candidates.Add(clips[i].Clip);
        }

        return SelectRandom(candidates);
    }

    private static AudioClip SelectRandom(List<AudioClip> clips)
    {
        if (clips == null || clips.Count == 0)
            return null;

        int randomIndex = UnityEngine.Random.Range(0, clips.Count);
        return clips[randomIndex];
    }
}
