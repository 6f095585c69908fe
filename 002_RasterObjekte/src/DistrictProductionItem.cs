using UnityEngine;
using TMPro;
using UnityEngine.UI;
/// <summary>
/// Element of the Region panel that present a Building option (or existing Building in this Region) with it helpful info and what to do next.
/// </summary>
public class DistrictProductionItem : MonoBehaviour
{
    [SerializeField] private TMP_Text nameText;
    [SerializeField] private TMP_Text hintText;
    [SerializeField] private TMP_Text costText;
    [SerializeField] private Image buildingSprite;
    [SerializeField] private Button button;
    public Button Button { get => button; set => button = value; }
    [SerializeField] private TMP_Text buttonText;

    /// <summary>
    /// Stored by Initialize for ButtonPressed; all three stay unset until Initialize runs.
    /// </summary>
    E_Building buildingType;
    Building placedBuilding;
    DistrictInfo region;

    /// <summary>
    /// Sets all texts of the item directly and locks or unlocks its button.
    /// </summary>
    /// <param name="nameText"></param>
    /// <param name="hintText"></param>
    /// <param name="costText"></param>
    /// <param name="Buttontext"></param>
    /// <param name="lockButton"></param>
    public void SetItem(string nameText, string hintText, string costText, string Buttontext, bool lockButton)
    {
        this.nameText.text = nameText;
        this.hintText.text = hintText;
        this.costText.text = costText;
        this.buttonText.text = Buttontext;
        if (lockButton)
        {
            Button.interactable = false;
        }
        else
        {
            Button.interactable = true;
        }
    }

    /// <summary>
    /// Initializes a DistrictProductionItem with specified building type and region information.
    /// </summary>
    /// <param name="buildingType">
    /// The type of building to be initialized.
    /// </param>
    /// <param name="region">
    /// Information about the region where the building is located.
    /// </param>
    /// <param name="informationRecieverIsAbleToBuild">
    /// A boolean indicating whether the receiver of this information is able to build in the region.
    /// </param>
    /// <param name="placedBuilding">
    /// An optional parameter of type Building representing an already placed building, can be null if it is a prospect of building something not yet in the land.
    /// </param>
    public void Initialize(E_Building buildingType, DistrictInfo region, bool informationRecieverIsAbleToBuild, Building placedBuilding = null)
    {
        BuildingInfo buildingInfo = ResourcesManager.Instance.GetBuildingInfo(buildingType);
        ResourcesManager resources = ResourcesManager.Instance;
        this.buildingType = buildingType;
        this.region = region;
        this.placedBuilding = placedBuilding;
        //HINT
        nameText.text = buildingInfo.buildingName.GetLocalizedString();
        buildingSprite.sprite = buildingInfo.buildingSprite;

        // When the viewer cannot build here, only the name and sprite stay, with a disabled
        // "Built" button. The fields above are still stored before returning.
        if (!informationRecieverIsAbleToBuild)//Recieving information dont control this Building
        {
            SetButton(false, resources.GetLocilizedString("UI", "Built"));
            hintText.text = "";
            costText.text = "";
            return;
        }
        // A localized override replaces the whole generated effect list, including the note about
        // losing the region.
        if (buildingInfo.buildingDescriptionOverride.IsEmpty == false)
        {
            hintText.text = buildingInfo.buildingDescriptionOverride.GetLocalizedString();
        }
        else
        {
            hintText.text = "";

            // Effects are appended in a fixed order: per-turn income, limit increases, one-time
            // activation changes, then the loss note. Empty lists add nothing.
            if (buildingInfo.resoursesChangesEveryTurn.Count > 0)
                hintText.text += RegionBonusInfo.GetIncomeText(buildingInfo.resoursesChangesEveryTurn, " " + resources.GetLocilizedString("UI", "each turn") + ";");
            if (buildingInfo.resourseLimitsChangesOnActivation.Count > 0)
                hintText.text += RegionBonusInfo.GetIncomeText(buildingInfo.resourseLimitsChangesOnActivation, " " + resources.GetLocilizedString("UI", "limit increase") + ";");
            if (buildingInfo.resoursesChangesOnActivation.Count > 0)
                hintText.text += RegionBonusInfo.GetIncomeText(buildingInfo.resoursesChangesOnActivation, ";");
            if (buildingInfo.destroyOnLoosingRegion)
            {
                hintText.text += resources.GetLocilizedString("UI", "Is destroyed when the Region is lost");
            }
        }


        //COST
        costText.text = resources.GetLocilizedString("UI", "Cost") + ": ";
        // An empty cost list shows "Free". Otherwise each entry is printed unsigned with a
        // trailing separator, e.g. costs of 5 and 2 give "Cost: 5 <name>; 2 <name>; ".
        if (buildingInfo.buildingCost.Count == 0)
        {
            costText.text += resources.GetLocilizedString("UI", "Free");
        }
        else
        {
            for (int i = 0; i < buildingInfo.buildingCost.Count; i++)
            {
                costText.text += buildingInfo.buildingCost[i].changesQuantity.ToString() + " ";
                costText.text += resources.GetResourceInfo(buildingInfo.buildingCost[i].resourceToChange).LocalizedString + "; ";
            }
        }

        //BUTTON
        if (placedBuilding != null)
        {
            SetButton(false, resources.GetLocilizedString("UI", "Built"));
        }
        else
        {
            if (Building.CheckBuildingResourseAvalability(buildingType, region.holder))
            {
                SetButton(true, resources.GetLocilizedString("UI", "Build"));
            }
            else
            {
                SetButton(false, resources.GetLocilizedString("UI", "Lacking!"));
            }
        }
    }


    /// <summary>
    /// Sets the button's interactability and its text.
    /// </summary>
    /// <param name="isInteractible"></param>
    /// <param name="text"></param>
    private void SetButton(bool isInteractible, string text)
    {
        button.interactable = isInteractible;
        buttonText.text = text;
    }

    /// <summary>
    /// Builds in the stored region and then refreshes the district panel. Nothing else here gates
    /// the press besides the button's interactable state.
    /// </summary>
    public void ButtonPressed()
    {
        Building.Build(buildingType, region);
        GameManager.Instance.districtUI.UpdateIfNeeded();
    }
}
