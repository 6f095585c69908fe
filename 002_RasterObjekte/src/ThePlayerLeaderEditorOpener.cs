/*
 * Opens the player leader viewer in edit or view mode for the custom leader info of the
 * singleplayer player.
 */
using UnityEngine;

public class ThePlayerLeaderEditorOpener : MonoBehaviour
{
    [SerializeField] PlayerLeaderViewer playerLeaderViewer;
    CustomLeaderInfo customLeaderInfo;
    public CustomLeaderInfo CustomLeaderInfo
    {
        get
        {
            // The info is looked up on first use and cached, so later calls reuse that same
            // object.
            if (customLeaderInfo == null)
            {
                customLeaderInfo = (GameManager.Instance.gameSession.GetSingleplayerPlayerCountry().Leader as ThePlayer).customLeaderInfo;
            }
            return customLeaderInfo;
        }
    }
    public void OpenEditMode()
    {
        playerLeaderViewer.InitializeEditMode(CustomLeaderInfo, true);
    }
    public void OpenViewMode()
    {
        playerLeaderViewer.InitializeViewMode(CustomLeaderInfo);
    }
}
