/*
 * Shows a custom leader's image, name and lore, either read-only or editable, and writes edits
 * back on Save. Both modes share InitializeCommon, which stores the given info object and its
 * current image index. NewImageSelected changes only the pending index and the preview. Save
 * copies the fields into the stored object in place and returns to view mode, while RevertChanges
 * redraws view mode from the stored object, dropping unsaved text and image choices.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class PlayerLeaderViewer : MonoBehaviour
{
    [SerializeField] private Image leaderImage;
    [SerializeField] private TooltipTriggerSimpleString tooltipTriggerSimpleString;
    [SerializeField] private TMP_InputField leaderNameInputField;
    [SerializeField] private TMP_InputField leaderInfoInputField;
    [SerializeField] private GameObject runtimeDisclaimer;
    [SerializeField] private GameObject editModeButtons;
    [SerializeField] TooltipTriggerSimpleString leaderImageTooltip;
    [SerializeField] CustomLeaderImageSO customLeaderImageSO;

    private CustomLeaderInfo originalCustomLeaderInfo;
    public CustomLeaderInfo OriginalCustomLeaderInfo { get => originalCustomLeaderInfo; set => originalCustomLeaderInfo = value; }
    private int newImageIndex = -1;

    void Start()
    {

    }

    public void InitializeViewMode(CustomLeaderInfo customLeaderInfo)
    {
        InitializeCommon(customLeaderInfo);

        leaderNameInputField.interactable = false;
        leaderInfoInputField.interactable = false;
        runtimeDisclaimer.SetActive(false);
        editModeButtons.SetActive(false);
    }

    public void InitializeEditMode(CustomLeaderInfo customLeaderInfo, bool showRuntimeDisclaimer = true)
    {
        InitializeCommon(customLeaderInfo);

        leaderNameInputField.interactable = true;
        leaderInfoInputField.interactable = true;

        if (showRuntimeDisclaimer == true)
        {
            runtimeDisclaimer.SetActive(true);
        }
        else
        {
            runtimeDisclaimer.SetActive(false);
        }

        editModeButtons.SetActive(true);
    }

    void InitializeCommon(CustomLeaderInfo customLeaderInfo)
    {
        this.originalCustomLeaderInfo = customLeaderInfo;
        // The pending index starts at the current image, so Save keeps that image when no new one
        // was picked.
        newImageIndex = customLeaderInfo.imageIndex;
        ShowImage(customLeaderImageSO.FindItemById(customLeaderInfo.imageIndex));
        leaderNameInputField.text = customLeaderInfo.name;
        leaderInfoInputField.text = customLeaderInfo.lore;

        // Looks the image up a second time for the image tooltip, so FindItemById must return an
        // item for this index.
        leaderImageTooltip.Initialize(null, customLeaderImageSO.FindItemById(customLeaderInfo.imageIndex).leaderImageDescription.GetLocalizedString());
    }

    void ShowImage(CustomLeaderImageItem imageData)
    {
        leaderImage.sprite = imageData.leaderArt;
        tooltipTriggerSimpleString.Initialize(null, imageData.leaderImageDescription.GetLocalizedString());
    }

    public void NewImageSelected(int newImageIndex)
    {
        this.newImageIndex = newImageIndex;
        ShowImage(customLeaderImageSO.FindItemById(newImageIndex));
    }

    public void Save()
    {
        // Mutates the object that was passed in, so any holder of the same reference, such as
        // NewGameStartedSetUp, sees the edited values.
        originalCustomLeaderInfo.name = leaderNameInputField.text;
        originalCustomLeaderInfo.lore = leaderInfoInputField.text;
        originalCustomLeaderInfo.imageIndex = newImageIndex;
        InitializeViewMode(originalCustomLeaderInfo);
        // Raises the name change with the field text, which listeners such as
        // LeaderDialoguesContainer use to refresh their portraits.
        GameManager.Instance.playerLeaderNameChanged.Invoke(leaderNameInputField.text);
    }

    public void RevertChanges()
    {
        InitializeViewMode(originalCustomLeaderInfo);
    }
}
