/*
 * Switches the Unity Localization locale by index once localization has initialized, and saves the
 * index as the language; a static flag shared by all selectors drops requests while a switch is
 * pending.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Localization.Settings;

public class LanguageSelector : MonoBehaviour
{
    private static bool isInProccesOfChangingLocale = false;

    public void ChangeLocale(int localeId)
    {
        if (isInProccesOfChangingLocale)
        {
            Debug.Log("In proccess");
            return;
        }
            
        StartCoroutine(SetLocale(localeId));
        // Runs right after the coroutine starts, so the saved language can change before the
        // locale does.
        MainMenuManager.saveData.language = (E_Language)localeId;
    }

    IEnumerator SetLocale(int localeId)
    {
        isInProccesOfChangingLocale = true;
        yield return LocalizationSettings.InitializationOperation;
        LocalizationSettings.SelectedLocale = LocalizationSettings.AvailableLocales.Locales[localeId];
        isInProccesOfChangingLocale = false;
    }
}
