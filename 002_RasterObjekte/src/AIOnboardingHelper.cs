/*
 * Lets the continue button be pressed only when AI is turned off, or turned on with an API key set
 * in the current handler; the check runs on enable and whenever CheckReady is called.
 */
using UnityEngine;
using UnityEngine.UI;

public class AIOnboardingHelper : MonoBehaviour
{
    [SerializeField] Button continueButton;

    private void OnEnable()
    {
        CheckReady();
    }
    public void CheckReady()
    {
        if ((MainMenuManager.currentProfile.settings.AISettings.IsEnabled && MainMenuManager.currentProfile.settings.AISettings.GetCurrentAIAPIHandler().IsAPIKeySet) || !MainMenuManager.currentProfile.settings.AISettings.IsEnabled)
        {
            continueButton.interactable = true;
        }
        else
        {
            continueButton.interactable = false;
        }

    }
}
