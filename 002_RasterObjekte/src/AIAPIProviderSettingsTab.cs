/*
 * Binds a toggle and an input field to the selected AI API handler's key-serialization flag and
 * API key. It loads both when the tab is shown, writes edits back on every change, and saves
 * sessions when the tab is hidden.
 */
using UnityEngine;
using UnityEngine.UI;

public class AIAPIProviderSettingsTab : SettingsTab
{
    [SerializeField] private Toggle allowAPIKeySerializationToggle = null;
    [SerializeField] private TMPro.TMP_InputField apiKeyInputField = null;
    [SerializeField] private UnityEngine.Events.UnityEvent additionalActionOnChange = null;

    private void OnEnable()
    {
        AISettings aiSettings = MainMenuManager.currentProfile.settings.AISettings;

        // The fields are filled before the listeners are attached, so loading them does not
        // trigger ValueChanged.
        allowAPIKeySerializationToggle.isOn = aiSettings.GetCurrentAIAPIHandler().AllowAPIKeySerialization;
        apiKeyInputField.text = aiSettings.GetCurrentAIAPIHandler().ApiKey;

        allowAPIKeySerializationToggle.onValueChanged.AddListener((bool _) => ValueChanged());
        apiKeyInputField.onValueChanged.AddListener(_ => ValueChanged());
        apiKeyInputField.onValueChanged.AddListener(_ => additionalActionOnChange.Invoke());
    }

    private void OnDisable()
    {
        // Listeners are removed before the field is cleared below, so blanking the shown key does
        // not overwrite the stored one.
        allowAPIKeySerializationToggle.onValueChanged.RemoveAllListeners();
        apiKeyInputField.onValueChanged.RemoveAllListeners();
        apiKeyInputField.text = "";
        MainMenuManager.SaveSessions();
    }

    public override void ValueChanged()
    {
        AISettings aiSettings = MainMenuManager.currentProfile.settings.AISettings;
        aiSettings.GetCurrentAIAPIHandler().AllowAPIKeySerialization = allowAPIKeySerializationToggle.isOn;
        aiSettings.GetCurrentAIAPIHandler().ApiKey = apiKeyInputField.text;
    }
}
