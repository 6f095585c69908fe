/*
 * Calls ResetInstructions on the current profile, then saves the sessions at once so the change
 * persists.
 */
using UnityEngine;

public class InstructionsResetter : MonoBehaviour
{
    public void ResetInstructions()
    {
        MainMenuManager.currentProfile.ResetInstructions();
        MainMenuManager.SaveSessions();
    }
}
