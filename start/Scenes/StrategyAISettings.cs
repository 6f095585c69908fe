// The AI tab of the strategy menu's settings: a page per provider with the key field and the
// "keep the key in the save" toggle, the onboarding's continue button that waits for a ready AI (checked
// again at each provider button and key change), and the
// marks shown (when the settings open) while the AI is ready or not.
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using static StrategyKit;

public static class StrategyAISettings
{
    public static void Build(AISettingsTab tab, List<GameObject> pages)
    {
        AIOnboardingHelper onboarding = tab.gameObject.AddComponent<AIOnboardingHelper>();
        Set(onboarding, "continueButton", Button("Continue", tab.transform, null));
        foreach (Button providerButton in pages[0].transform.parent.GetComponentsInChildren<Button>(true)) providerButton.onClick.AddListener(onboarding.CheckReady);
        foreach (GameObject page in pages)
        {
            AIAPIProviderSettingsTab provider = page.AddComponent<AIAPIProviderSettingsTab>();
            Set(provider, "allowAPIKeySerializationToggle", Add<Toggle>("Keep key in save", page.transform));
            Set(provider, "apiKeyInputField", Add<TMP_InputField>("API key", page.transform));
            UnityEngine.Events.UnityEvent changed = new UnityEngine.Events.UnityEvent();
            changed.AddListener(onboarding.CheckReady);
            Set(provider, "additionalActionOnChange", changed);
        }
        Set(Add<AIUIItemDisabler>("AI ready", tab.transform), "disableIfAIDisabled", true);
        Set(Add<AIUIItemDisabler>("AI not ready", tab.transform), "disableIfAIDisabled", false);
    }
}
