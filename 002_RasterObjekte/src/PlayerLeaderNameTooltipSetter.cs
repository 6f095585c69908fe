/*
 * Keeps a tooltip's playerName variable in step with the player leader's name. It is set from the
 * session once the game loads and again on every rename; the listeners added in Start are removed
 * in OnDestroy.
 */
using UnityEngine;
using UnityEngine.Localization.SmartFormat.PersistentVariables;

public class PlayerLeaderNameTooltipSetter : MonoBehaviour
{
    [SerializeField] TooltipTriggerLocalizedString tooltip;
    private void Start()
    {
        GameManager.Instance.playerLeaderNameChanged.AddListener(Change);
        GameManager.Instance.onGameLoaded.AddListener(InitialSetup);
    }
    private void Change(string newName)
    {
        tooltip.ContentText["playerName"] = new StringVariable { Value = newName };
        // Initialize with a null header also clears the header and raw-text mode on the trigger.
        tooltip.Initialize(tooltip.ContentText, null);
    }
    private void InitialSetup()
    {
        Change((GameManager.Instance.gameSession.GetSingleplayerPlayerCountry().Leader as ThePlayer).customLeaderInfo.name);
    }
    private void OnDestroy()
    {
        GameManager.Instance.playerLeaderNameChanged.RemoveListener(Change);
        GameManager.Instance.onGameLoaded.RemoveListener(InitialSetup);
    }
}
