/*
 * Controls a unit portrait's overlays. It shows exactly one of three classification icons (leader,
 * hero or unit) with the given sprite, and toggles the turn banner and the two target-selection
 * markers. The UnitInfo overload only unpacks the icon and classification into the sprite
 * overload. The two selection methods affect each other, because confirming a target hides the
 * possible-target marker.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using Slider = UnityEngine.UI.Slider;

/// <summary>
/// Устанавливает на портрет иконки. Возможно добавить анимации.
/// </summary>
public class PortraitSetter : MonoBehaviour
{
    [SerializeField] private GameObject leaderIconGameObject;
    [SerializeField] private Image leaderIconSprite;
    [SerializeField] private GameObject heroIconGameObject;
    [SerializeField] private Image heroIconSprite;
    [SerializeField] private GameObject unitIconGameObject;
    [SerializeField] private Image unitIconSprite;
    [SerializeField] private GameObject yourTurnGameObject;
    [SerializeField] private TMP_Text yourTurnText;
    [SerializeField] private GameObject targetSelectionGameObject;
    [SerializeField] private GameObject possibleTargetSelectionGameObject;

    public void Initialize(UnitInfo unitInfo)
    {
        Initialize(unitInfo.Icon, unitInfo.UnitClassification);
    }

    public void Initialize(Sprite sprite, E_UnitClassification unitClassification)
    {
        // All three icons are hidden first, so a portrait that is reused never shows two
        // classifications at once.
        leaderIconGameObject.gameObject.SetActive(false);
        heroIconGameObject.gameObject.SetActive(false);
        unitIconGameObject.gameObject.SetActive(false);
        // A classification not listed below leaves all three icons hidden.
        switch (unitClassification)
        {
            case E_UnitClassification.Unit:
                unitIconGameObject.gameObject.SetActive(true);
                unitIconSprite.sprite = sprite;
                break;
            case E_UnitClassification.Hero:
                heroIconGameObject.gameObject.SetActive(true);
                heroIconSprite.sprite = sprite;
                break;
            case E_UnitClassification.Leader:
                leaderIconGameObject.gameObject.SetActive(true);
                leaderIconSprite.sprite = sprite;
                break;
        }
    }

    /// <summary>
    /// isPlayer only matters when show is true. It picks the localized Your Turn or Their Turn
    /// label. Hiding the banner leaves its last text in place.
    /// </summary>
    public void ShowYourTurn(bool show, bool isPlayer = false)
    {
        if (show)
        {
            yourTurnGameObject.SetActive(true);
            if (isPlayer)
            {
                yourTurnText.text = ResourcesManager.Instance.GetLocilizedString("UI", "Your Turn");
            } else { yourTurnText.text = ResourcesManager.Instance.GetLocilizedString("UI", "Their Turn"); }

        }
        else { yourTurnGameObject.SetActive(false); }
    }

    public void ShowPossibleTargetSelection(bool show)
    {
        if(show)
        {
            possibleTargetSelectionGameObject.SetActive(true);
        }
        else { possibleTargetSelectionGameObject.SetActive(false); }
    }


    public void ShowTargetSelection(bool show)
    {
        // Showing the final target hides the possible-target marker, because the unit has moved
        // from candidate to chosen.
        if (show)
        {
            targetSelectionGameObject.SetActive(true);
            possibleTargetSelectionGameObject.SetActive(false);
        }
        else { targetSelectionGameObject.SetActive(false); }
    }
}
