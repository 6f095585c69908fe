/*
 * Spawns an instruction prefab and plays its story sequence. With autoActivate set, it shows each
 * instruction type at most once per profile; the type is recorded and saved straight away. With
 * autoActivate cleared, it shows the instruction on every TryShow call. While the instruction
 * plays, a linked window that normally disables itself on pause is kept active.
 */
using UnityEngine;

public class IngameInstructionShower : MonoBehaviour
{
    [SerializeField] bool autoActivate = true;

    [SerializeField] E_IngameInstruction instructionType;

    [SerializeField] GameObject instructionPrefab;
    StorySequencePlayer storySequencePlayer;

    [SerializeField] StandartWindow standartWindowToOverridePauseLogic;
    [SerializeField] Canvas canvas;
    public void TryShow()
    {
        // With no loaded profile nothing is shown, because the list of shown instructions lives on
        // the profile.
        if (MainMenuManager.currentProfile == null)
        {
            return;
        }
        if (!autoActivate)
        {
            Show();
            return;
        }

        if (!MainMenuManager.currentProfile.shownIngameInstructions.Contains(instructionType))
        {
            Show();
            MarkAsShown();
        }
    }
    void Show()
    {
        storySequencePlayer = Instantiate(instructionPrefab).GetComponent<StorySequencePlayer>();

        // Only a window whose DisableOnPause was on is changed, so ReturnWindowLogic turns it back
        // on only after it was switched off here.
        if (standartWindowToOverridePauseLogic != null && standartWindowToOverridePauseLogic.GetComponent<StandartWindow>().DisableOnPause)
        {
            standartWindowToOverridePauseLogic.GetComponent<StandartWindow>().DisableOnPause = false;
            storySequencePlayer.storyfinishedPlaying.AddListener(ReturnWindowLogic);
        }

        storySequencePlayer.StartSequence();
    }
    void MarkAsShown()
    {
        MarkAsShown(instructionType);
    }
    public static void MarkAsShown(E_IngameInstruction e_IngameInstruction)
    {
        MainMenuManager.currentProfile.shownIngameInstructions.Add(e_IngameInstruction);
        MainMenuManager.SaveSessions();
    }
    void ReturnWindowLogic()
    {
        standartWindowToOverridePauseLogic.GetComponent<StandartWindow>().DisableOnPause = true;
    }
    void Start()
    {
        if (autoActivate)
        {
            TryShow();
        }
    }
    void Update()
    {
        
    }
}
