/*
 * Shows one unit as a row in an army list and runs that row's actions. Initialize fills in the
 * unit's name, portrait, and health and defense readouts, then decides which action buttons appear
 * and whether they can be clicked. Which buttons appear depends on whether a BattleManager or an
 * AssignCharacterRegionUI was passed in. The button handlers then act on the stored unit and
 * country and raise GameManager.mainInfoChanged and/or TheArmyUI.armyChanged. Initialize has to
 * run before any handler, because the handlers read the fields it sets. The file also declares a
 * UnityEventInt type.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using TMPro;

public class ArmyUnitUI_Item : MonoBehaviour
{
    [SerializeField] private UnitInfoOpener unitInfoOpener;
    [SerializeField] private Image unitIconSprite;
    [SerializeField] private PortraitSetter portraitSetter;
    [SerializeField] private TMP_Text unitNameText;
    [SerializeField] private TMP_Text healthsText;
    [SerializeField] private TMP_Text defPointsText;
    [SerializeField] private Button buttonFire;
    [SerializeField] private TMP_Text buttonFireText;
    [SerializeField] private Button buttonHeal;
    [SerializeField] private TMP_Text buttonHealText;
    [SerializeField] private Button buttonChooseForBattle;
    [SerializeField] private TMP_Text buttonChooseForBattleText;
    [SerializeField] private Button buttonPlaceInRegion;
    [SerializeField] private TMP_Text buttonPlaceInRegionText;
    [SerializeField] private Button buttonDialog;
    [SerializeField] private TMP_Text additionalText;
    /// <summary>
    /// Both colors are passed to SetColoredHealthBar for the health text and for the defense-point
    /// text alike.
    /// </summary>
    [SerializeField] private Color standartHealthColor;
    [SerializeField] private Color criticalHealthColor;
    /// <summary>
    /// Enabled only for heroes; Initialize disables it for every other classification.
    /// </summary>
    [SerializeField] private TooltipTriggerLocalizedString satisfactionLevelTooltip;

    /// <summary>
    /// These are set only by Initialize. battleManager and assignCharacterRegionUI may stay null,
    /// and whether each is null decides which mode the row is shown in.
    /// </summary>
    private Country country;
    private Unit unit;
    private BattleManager battleManager;
    private AssignCharacterRegionUI assignCharacterRegionUI;

    public Unit Unit { get { return unit; } set { unit = value; }}



    // Start is called before the first frame update
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    /// <summary>
    /// The two optional arguments choose the context. With a battleManager the row offers battle
    /// selection, with an assignCharacterRegionUI it offers assignment to that UI's District, and
    /// with neither it is a plain army list where the only region action is resigning.
    /// </summary>
    public void Initialize(Country country, Unit unit, BattleManager battleManager = null, AssignCharacterRegionUI assignCharacterRegionUI = null)
    {
        this.country = country;
        Unit = unit;
        this.battleManager = battleManager;
        this.assignCharacterRegionUI = assignCharacterRegionUI;
        var info = unit.GetUnitInfo();
        unitInfoOpener.Initialize(info);
        unitNameText.text = info.UnitName;
        portraitSetter.Initialize(info);

        UnitOnBattleboard.SetColoredHealthBar(healthsText, unit.CurrentHealth, unit.MaxHealthPoints, standartHealthColor, criticalHealthColor);
        UnitOnBattleboard.SetColoredHealthBar(defPointsText, unit.CurrentDefPoints, unit.MaxDefPoints, standartHealthColor, criticalHealthColor);

        // Computed once and shared by the battle-button and region-button logic below.
        var regionPlace = DistrictInfo.FindRegionPlacementInfoForCharacter(unit);
        if (battleManager == null) buttonChooseForBattle.gameObject.SetActive(false);
        else
        {
            buttonChooseForBattle.gameObject.SetActive(true);
            // A unit placed in some other region than the one at stake is locked with "In a
            // Region". A unit in no region, or in the contested region itself, keeps the button
            // usable.
            if (regionPlace.isInRegion && regionPlace.regionId != battleManager.regionAtStake.districtFunc.id)
            {
                buttonChooseForBattle.interactable = false;
                buttonChooseForBattleText.text = ResourcesManager.Instance.GetLocilizedString("UI", "In a Region");
            }
        }

        if (assignCharacterRegionUI == null)
        {
            buttonPlaceInRegion.gameObject.SetActive(false);
            // With no assignment UI, the place button shows up only outside battle and only for
            // units already in a region, where it acts as "Resign from Region".
            if (battleManager == null && regionPlace.isInRegion)
            {
                buttonPlaceInRegion.gameObject.SetActive(true);
                buttonPlaceInRegionText.text = ResourcesManager.Instance.GetLocilizedString("UI", "Resign from Region");
            }
        }
        else
        {
            buttonPlaceInRegion.gameObject.SetActive(true);
            if (additionalText != null) additionalText.text = unit.GetUnitInfo().GetAssignmentWholeText(false);

            // The order of these checks matters. First comes "is the UI's assigned character",
            // then "sits in any region", then assignability, then district suitability. For
            // example, a unit already in a region that is not this UI's assigned character falls
            // to the second branch and is disabled as "In a Region".
            if (regionPlace.isInRegion && assignCharacterRegionUI.CheckCharacterAssigned(unit.DefinitionId))
            {
                buttonPlaceInRegion.interactable = true;
                buttonPlaceInRegionText.text = ResourcesManager.Instance.GetLocilizedString("UI", "Resign from Region");
            }
            else if (regionPlace.isInRegion)
            {
                buttonPlaceInRegion.interactable = false;
                buttonPlaceInRegionText.text = ResourcesManager.Instance.GetLocilizedString("UI", "In a Region");
            }
            else if (!unit.GetUnitInfo().IsAssignableInRegions)
            {
                buttonPlaceInRegion.interactable = false;
                buttonPlaceInRegionText.text = ResourcesManager.Instance.GetLocilizedString("UI", "Not assignable");
            }
            else if (unit.GetUnitInfo().CheckAssignmentAvalability(assignCharacterRegionUI.District))
            {
                buttonPlaceInRegion.interactable = true;
                buttonPlaceInRegionText.text = ResourcesManager.Instance.GetLocilizedString("UI", "Assign");
            }
            else
            {
                buttonPlaceInRegion.interactable = false;
                buttonPlaceInRegionText.text = ResourcesManager.Instance.GetLocilizedString("UI", "Not Suitable");
            }
        }

        // Healing depends only on defense points; CurrentHealth is not checked here.
        if (unit.CurrentDefPoints < unit.MaxDefPoints)
        {
            buttonHeal.gameObject.SetActive(true);
            buttonHealText.text = ResourcesManager.Instance.GetLocilizedString("UI", "Heal");
            if (info.FixedHealingCost.Count == 0 && info.HealingCostPerDefPoint.Count == 0)
            {
                buttonHealText.text += " (" + ResourcesManager.Instance.GetLocilizedString("UI", "Free") + ")";
            }
            else
            {
                int hpCost = 0;
                int fixedCost = 0;
                // This is the per-point cost times the points lost. For example, a changesQuantity
                // of -3 with 4 points lost gives hpCost -12, which is displayed as 12. Only entry
                // [0] of each cost list is read, which is why a warning is logged below.
                if (info.HealingCostPerDefPoint.Count > 0) hpCost = info.HealingCostPerDefPoint[0].changesQuantity * (int)unit.CurrentDefPointsLost;
                if (info.FixedHealingCost.Count > 0) fixedCost = info.FixedHealingCost[0].changesQuantity;
                // The costs are shown with Mathf.Abs, so negative quantities display as positive
                // amounts. The fixed part and " + " appear only when there is a fixed cost,
                // e.g. "(5 + 12 Gold)"; otherwise it is just "(12 Gold)".
                buttonHealText.text += " (" + (fixedCost != 0 ? Mathf.Abs(fixedCost).ToString() + " + " : "") + Mathf.Abs(hpCost).ToString() + " " +
                    ResourcesManager.Instance.GetResourceInfo(E_Resource.Gold).LocalizedString + ")";

                Debug.LogWarning("Only [0] heal cost considered!");
            }

            // The button is always shown when the unit is wounded, but whether it can be pressed
            // depends on the unit's check against this country.
            buttonHeal.interactable = unit.CheckHealingFromMenuPossible(country);

        }
        else buttonHeal.gameObject.SetActive(false);

        // Leaders and heroes cannot be fired, so the button is hidden for them.
        if (info.UnitClassification == E_UnitClassification.Leader || info.UnitClassification == E_UnitClassification.Hero)
        {
            buttonFire.gameObject.SetActive(false);
        }
        else
        {
            buttonFire.gameObject.SetActive(true);
            buttonFireText.text = ResourcesManager.Instance.GetLocilizedString("UI", "Fire");
            // This uses the same wounded condition as FireButton, which passes a different flag to
            // DeleteUnit when the unit is wounded.
            if(unit.CurrentDefPoints < unit.MaxDefPoints)
            {
                buttonFireText.text += "\n" + ResourcesManager.Instance.GetLocilizedString("UI", "Fire hint on wounded");
            }
        }

        if (info.UnitClassification == E_UnitClassification.Hero)
        {
            // For example, a hero at 75 satisfaction reads "Name - 75%". The tooltip then receives
            // the hero's satisfaction bonus texts.
            unitNameText.text += " - " + unit.SatisfactionLevel.ToString()+ "%";
            satisfactionLevelTooltip.enabled = true;
            satisfactionLevelTooltip.SetLocilizedStringContentVariable("satisfactionBonuses", info.GetSatisfactionBonusTexts(unit));
        }
        else
        {
            satisfactionLevelTooltip.enabled = false;
        }

        // The dialog button is hidden whenever the row is in assignment mode, even if the unit's
        // info allows dialogs.
        if(unit.GetUnitInfo().AllowDialogView && assignCharacterRegionUI == null) buttonDialog.gameObject.SetActive(true);
        else buttonDialog.gameObject.SetActive(false);
    }

    /// <summary>
    /// The third DeleteUnit argument is true only when the unit has full defense points, and false
    /// when it is wounded. Both events are raised afterwards in either case.
    /// </summary>
    public void FireButton()
    {
        if (Unit.CurrentDefPoints < Unit.MaxDefPoints)
        {
            this.Unit.GetUnitInfo().DeleteUnit(country, this.Unit, false, false);
        }
        else this.Unit.GetUnitInfo().DeleteUnit(country, this.Unit, true, false);
        GameManager.Instance.mainInfoChanged?.Invoke();
        TheArmyUI.armyChanged?.Invoke();
    }

    public void HealButton()
    {
        unit.HealFromMenu(country);
    }

    public void ChooseForBattleButton()
    {
        // This only records the unit in the static UnitBattlePlace.ExpectedUnitPlacement; no
        // placement happens in this method.
        UnitBattlePlace.ExpectedUnitPlacement = unit;
    }

    /// <summary>
    /// Without an assignment UI, this resigns the unit by clearing whichever Governor, Searcher or
    /// Hospital slot it holds. With an assignment UI, it toggles: it removes the unit if it is
    /// already the assigned character, otherwise it assigns it.
    /// </summary>
    public void ChooseForRegionPlacement()
    {
        if (assignCharacterRegionUI == null)
        {
            var regionPlace = DistrictInfo.FindRegionPlacementInfoForCharacter(unit);
            regionPlace.TryGetRegionOfAssignment(out var regionInfo);
            switch (regionPlace.characterRegionAssignment)
            {
                case CharacterRegionAssignment.Governor:
                    regionInfo.AssignedGovernor = null;
                    break;
                case CharacterRegionAssignment.Searcher:
                    regionInfo.AssignedSearcher = null;
                    break;
                case CharacterRegionAssignment.Hospital:
                    regionInfo.AssignedHospitalResident = null;
                    break;
                // For an unknown assignment kind, nothing is cleared and the method returns before
                // raising either event.
                default:
                    Debug.LogError("Unknown region placement mode.");
                    return;
            }
            // armyChanged is raised only on the resign path; the assignment-UI paths raise just
            // mainInfoChanged.
            TheArmyUI.armyChanged?.Invoke();
        }
        else
        {
            if(assignCharacterRegionUI.CheckCharacterAssigned(unit.DefinitionId))
            {
                assignCharacterRegionUI.RemoveCurrentCharacter();
                GameManager.Instance.mainInfoChanged?.Invoke();
                // This returns early so mainInfoChanged is raised once, not twice, when removing.
                return;
            }
            else
            {
                assignCharacterRegionUI.NewCharacterAssigned(unit);
            }
        }
        GameManager.Instance.mainInfoChanged?.Invoke();
    }
    
    public void OpenDialog()
    {
        // Creates a new dialog view from the prefab held by ResourcesManager and hands it this
        // unit.
        Instantiate(ResourcesManager.Instance.CharacterDialogView).Initialize(unit);
    }

    public void OpenInventory()
    {
        // Opening the inventory is delegated to GameManager, passing both the unit and the owning
        // country.
        GameManager.Instance.OpenCharacterInventory(unit, country);
    }
}

/// <summary>
/// A concrete, non-generic subclass of UnityEvent&lt;int&gt;; nothing in ArmyUnitUI_Item uses it.
/// </summary>
public class UnityEventInt : UnityEvent<int> { }
