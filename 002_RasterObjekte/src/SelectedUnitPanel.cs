/*
 * Fills the side panel for a selected battlefield unit: name, variant, art, one UI item for each
 * passive and active ability, and, for heroes, a satisfaction percentage with its bonus tooltip.
 * Each ability item is told its index and whether this unit is the one whose turn it is.
 * HighlightSelectedAbility then passes the selected index on to every active ability item.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class SelectedUnitPanel : MonoBehaviour
{
    [SerializeField] private Image unitArt;
    [SerializeField] private Image unitOverridedArt;
    [SerializeField] private TMP_Text unitNameText;
    [SerializeField] private TMP_Text unitVariantText;
    [SerializeField] private GameObject abilitiesContainer;
    [SerializeField] private GameObject abilityPrefab;
    [SerializeField] private GameObject abilityPassivePrefab;
    [SerializeField] private TooltipTriggerLocalizedString satisfactionLevelTooltip;
    /// <summary>
    /// Static, so every panel shares one BattleManager. It is found by the first Initialize call
    /// that sees it empty.
    /// </summary>
    public static BattleManager battleManager;

    private UnitOnBattleboard unitOnBattleboard;
    public UnitOnBattleboard UnitOnBattleboard { get => unitOnBattleboard; set => unitOnBattleboard = value; }

    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    public void Initialize(UnitOnBattleboard unitOnBattleboard)
    {
        // The scene search runs only while the shared reference is null, so later panels reuse the
        // result.
        if(battleManager == null) { battleManager = FindAnyObjectByType<BattleManager>(); }
        gameObject.SetActive(true);
        this.unitOnBattleboard = unitOnBattleboard;
        UnitInfo unitInfo = unitOnBattleboard.unit.GetUnitInfo();

        unitNameText.text = unitInfo.UnitName;
        unitVariantText.text = unitInfo.VariantName;
        // Override art takes priority. Only one of the two art images is shown at a time, so the
        // other is switched off in each branch.
        if(unitInfo.EasySelectedUnitForBattleArt != null)
        {
            unitArt.gameObject.SetActive(false);
            unitOverridedArt.gameObject.SetActive(true);
            unitOverridedArt.sprite = unitInfo.EasySelectedUnitForBattleArt;
        }
        else
        {
            unitOverridedArt.gameObject.SetActive(false);
            unitArt.gameObject.SetActive(true);
            unitArt.sprite = unitInfo.Art;
        }

        // Old items of each ability kind are cleared before that kind is spawned again, so
        // reselecting a unit does not pile up duplicates.
        MainMenuManager.ClearPhysicalList<AbilityPassiveUIitem>(abilitiesContainer);
        for (int i = 0; i < unitInfo.PassiveAbilities.Count; i++)
        {
            GameObject instantiated = Instantiate(abilityPassivePrefab, abilitiesContainer.transform);
            // The last argument is true only when this unit is the one whose turn it currently is.
            instantiated.GetComponent<AbilityPassiveUIitem>().Initialize(unitInfo.PassiveAbilities[i],
                i, battleManager, unitOnBattleboard == battleManager.GetCurrentUnit());
        }

        MainMenuManager.ClearPhysicalList<AbilityUIitem>(abilitiesContainer);
        for (int i = 0; i < unitInfo.Abilities.Count; i++)
        {
            GameObject instantiated = Instantiate(abilityPrefab, abilitiesContainer.transform);
            // Active abilities are numbered from 0 on their own, separately from the passive list.
            // HighlightSelectedAbility works with these indices.
            instantiated.GetComponent<AbilityUIitem>().Initialize(unitInfo.Abilities[i], i, 
                E_AbilityType.Active, battleManager, unitOnBattleboard == battleManager.GetCurrentUnit());
        }

        if(unitInfo.UnitClassification == E_UnitClassification.Hero)
        {
            // The percentage is added after the variant name. For example, a variant shown as
            // Guard with satisfaction 75 becomes "Guard - 75%".
            unitVariantText.text += " - " + unitOnBattleboard.unit.SatisfactionLevel + "%";
            satisfactionLevelTooltip.enabled = true;
            satisfactionLevelTooltip.SetLocilizedStringContentVariable("satisfactionBonuses", unitInfo.GetSatisfactionBonusTexts(unitOnBattleboard.unit));
        } else { satisfactionLevelTooltip.enabled = false; }

    }

    public void Deinitialize()
    {
        gameObject.SetActive(false);
    }

    public void HighlightSelectedAbility(int index)
    {
        // Inactive items are included, so hidden ability items also get the new highlight index.
        foreach (AbilityUIitem item in abilitiesContainer.GetComponentsInChildren<AbilityUIitem>(true))
        {
            item.HighlightSelectedAbility(index);
        }
    }
}
