/*
 * Turns its own object on or off each time it is enabled, depending on whether AI is on and has an
 * API key set; disableIfAIDisabled chooses which of those two states keeps it visible.
 */
using UnityEngine;

public class AIUIItemDisabler : MonoBehaviour
{
    [SerializeField] bool disableIfAIDisabled = true;

    private void OnEnable()
    {
        if (MainMenuManager.currentProfile.settings.AISettings.IsEnabled && MainMenuManager.currentProfile.settings.AISettings.GetCurrentAIAPIHandler().IsAPIKeySet)
        {
            gameObject.SetActive(disableIfAIDisabled);
        }
        else
        {
            gameObject.SetActive(!disableIfAIDisabled);
        }

    }

}
