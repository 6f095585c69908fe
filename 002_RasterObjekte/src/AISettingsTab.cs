/*
 * Shows the tab of the stored AI API handler index when enabled, and AIAPIProviderChanged stores
 * the index it is given.
 */
using UnityEngine;
using UnityEngine.UI;

public class AISettingsTab : SettingsTab
{
    [SerializeField] private TabGroup tabGroup = null;

    private void OnEnable()
    {
        tabGroup.SelectTab(MainMenuManager.currentProfile.settings.AISettings.SelectedAIAPIHandler);
    }

    public void AIAPIProviderChanged(int index)
    {
        MainMenuManager.currentProfile.settings.AISettings.SelectedAIAPIHandler = index;
    }

    public override void ValueChanged()
    {
    }
}
