/*
 * Drives the new-game intro: the window and lore screen, then leader creation, viewing and
 * optional editing, then either a first-time welcome sequence or the camera intro. The expected
 * flow is Begin, LoreRead, then LeaderGenerated (fed by the creator's AI result) or
 * LeaderGenerationSkiped, and finally LeaderCreationCompleteRequest. customLeaderInfo carries the
 * leader between these steps, and the viewer's OriginalCustomLeaderInfo is what is finally
 * assigned to the player's leader. Close stops the ambience and closes the window, either directly
 * or after the story sequence finishes.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Localization;
using UnityEngine.Localization.SmartFormat.PersistentVariables;

public class NewGameStartedSetUp : MonoBehaviour
{
    [SerializeField] StandartWindow standartWindow;
    [SerializeField] private GameObject loreScreen;
    [SerializeField] private PlayerLeaderCreator playerLeaderCreator;
    [SerializeField] private PlayerLeaderViewer playerLeaderViewer;
    [SerializeField] private GameObject playerLeaderViewerButtons;
    private CustomLeaderInfo customLeaderInfo;
    [SerializeField] StorySequencePlayer leaderSequencePlayer;
    [SerializeField] private LocalizedString newLeaderWelcomeString;
    [SerializeField] private TMPro.TMP_Text newLeaderWelcomeText;
    [SerializeField] private CameraController cameraController;

    void Start()
    {
        // The creator stays hidden until LoreRead reveals it.
        playerLeaderCreator.gameObject.SetActive(false);
    }

    public void Begin()
    {
        // 1) Open the window immediately
        standartWindow.Open();

        // 2) Show the lore screen right away
        loreScreen.SetActive(true);

        // 3) Call PlayAmbience after 1.1 seconds
        Invoke(nameof(PlayAmbience), 1.1f);

    }

    private void PlayAmbience()
    {
        MusicManager.Instance.RequestAmbienceMusic(MusicManager.Instance.menuAmbienceTickingClockMusic);
    }

    public void LoreRead()
    {
        loreScreen.SetActive(false);
        playerLeaderCreator.gameObject.SetActive(true);
    }

    public void LeaderGenerated(CustomLeaderInfo customLeaderInfo)
    {
        this.customLeaderInfo = customLeaderInfo;
        playerLeaderCreator.gameObject.SetActive(false);
        playerLeaderViewer.gameObject.SetActive(true);
        playerLeaderViewer.InitializeViewMode(customLeaderInfo);
        // Listeners get the AI-generated name immediately; the skip path does not raise this event
        // at this point.
        GameManager.Instance.playerLeaderNameChanged.Invoke(customLeaderInfo.name);
    }

    public void LeaderGenerationSkiped()
    {
        playerLeaderCreator.gameObject.SetActive(false);
        // Skipping falls back to the operating-system user name, a localized description and the
        // first leader image.
        this.customLeaderInfo = new CustomLeaderInfo
        {
            name = System.Environment.UserName,
            lore = ResourcesManager.Instance.GetLocilizedString("Descriptions", "The Shadow Leader's"),
            imageIndex = 0
        };
        playerLeaderViewer.gameObject.SetActive(true);
        playerLeaderViewer.InitializeViewMode(customLeaderInfo);
    }

    public void LeaderEditRequest()
    {
        playerLeaderViewerButtons.SetActive(false);
        // Opens edit mode without the runtime disclaimer. The view buttons stay hidden until
        // cancel re-shows them or completion hides the viewer.
        playerLeaderViewer.InitializeEditMode(customLeaderInfo, false);
    }

    public void LeaderFinishEditButtonPressed()
    {
        LeaderCreationCompleteRequest();
    }

    public void LeaderCancelEditButtonPressed()
    {
        playerLeaderViewerButtons.SetActive(true);
    }

    public void LeaderCreationCompleteRequest()
    {
        // Takes the viewer's info object, which Save updates in place, so the edits made in the
        // viewer are the ones applied to the player.
        customLeaderInfo = playerLeaderViewer.OriginalCustomLeaderInfo;
        playerLeaderViewer.gameObject.SetActive(false);
        (GameManager.Instance.gameSession.GetSingleplayerPlayerCountry().Leader as ThePlayer).customLeaderInfo = customLeaderInfo;
        GameManager.Instance.playerLeaderNameChanged.Invoke(customLeaderInfo.name);

        // The welcome sequence plays once per profile, because StoryPlayerFinished records it as
        // shown.
        if (MainMenuManager.currentProfile.shownIngameInstructions.Contains(E_IngameInstruction.mapFirstMessage) == false)
        {
            // Fills the leaderName variable of the localized string before resolving it, so the
            // welcome text includes the chosen name.
            newLeaderWelcomeString["leaderName"] = new StringVariable { Value = customLeaderInfo.name };
            string newLeaderWelcome = newLeaderWelcomeString.GetLocalizedString();
            newLeaderWelcomeText.text = newLeaderWelcome;

            leaderSequencePlayer.storyfinishedPlaying.AddListener(StoryPlayerFinished);
            leaderSequencePlayer.gameObject.SetActive(true);
            leaderSequencePlayer.StartSequence();
        }
        else
        {
            cameraController.StartIntroAnimationTween();
            Close();
        }
    }

    public void StoryPlayerFinished()
    {
        MainMenuManager.currentProfile.shownIngameInstructions.Add(E_IngameInstruction.mapFirstMessage);
        cameraController.StartIntroAnimationTween();
        Close();
    }


    void Close()
    {
        MusicManager.Instance.RequestStopAmbienceMusic(3f);
        standartWindow.ForceClose();
    }
}
