/*
 * Rebuilds the army and shop lists for one country. It lists owned units, leaving out any already
 * placed on the battlefield when a BattleManager is given. It fills the shop with every buyable
 * unit and adds teaser cards for a serialized set of characters. The static armyChanged event is
 * the refresh signal: Initialize subscribes only this instance, and buying in the shop fires the
 * event. Initialize must run before RefreshLists, because the lists read the stored country.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using static ArmyUnitUI_Item;
using System.Collections.Generic;
using UnityEngine.Events;

/// <summary>
/// Отображает армию внутри альбома армии при открытии её, и магазина с возможностью покупки юнитов.
/// </summary>
public class TheArmyUI : MonoBehaviour
{
    /// <summary>
    /// Static, so one event is shared across every TheArmyUI.
    /// </summary>
    public static UnityEvent armyChanged = new UnityEvent();

    [SerializeField] private GameObject theArmyContentPanel;
    [SerializeField] private GameObject storeContentPanel;
    [SerializeField] private StatsContainer statsContainer;
    [SerializeField] private GameObject armyUnitPrefab;
    [SerializeField] private GameObject storeUnitPrefab;
    [SerializeField] private GameObject armyUnitWithAdditionalTextPrefab;
    private Country country;
    private BattleManager battleManager;
    /// <summary>
    /// Null outside region assignment. When set, army entries use the prefab with extra text and
    /// get this object passed in.
    /// </summary>
    private AssignCharacterRegionUI regionPlacement;
    [SerializeField] private List<UnitInfo> characterInfosForCollectionHint;
    [SerializeField] private CharacterCollectionTeaser characterCollectionTeaserPrefab;

    public void Initialize(Country country, BattleManager battleManager = null, AssignCharacterRegionUI regionPlacement = null)
    {
        this.country = country;
        this.battleManager = battleManager;
        this.regionPlacement = regionPlacement;
        // All earlier listeners are removed first, so only the most recently initialized instance
        // refreshes, and never more than once per event.
        TheArmyUI.armyChanged.RemoveAllListeners();
        TheArmyUI.armyChanged.AddListener(RefreshLists);

        RefreshLists();

        // The stats panel gets its country after the lists are built.
        statsContainer.OwningCountry = country;
    }

    public void RefreshLists()
    {
        ResourcesManager resourcesManager = ResourcesManager.Instance;

        MainMenuManager.ClearPhysicalList<ArmyUnitUI_Item>(theArmyContentPanel);
        for (int i = 0; i < country.Army.Units.Count; i++)
        {
            if(battleManager != null)
            {
                bool unitOnBattleBoard = false;
                // The battle team is looked up for each unit, and every spot is scanned for a unit
                // with the same reference.
                Team team = battleManager.GetTeam(country);
                for (int j = 0; j < team.placementPoints.Count; j++)
                {
                    if (team.placementPoints[j].unitOnBattleboard != null && country.Army.Units[i] ==
                        team.placementPoints[j].unitOnBattleboard.unit) { unitOnBattleBoard = true; break; }
                }
                // Units already standing on the field are left out of the reserve list, so they
                // cannot be placed a second time.
                if (unitOnBattleBoard) { continue; }
            }

            if (regionPlacement == null)
            {
                GameObject instantiated = Instantiate(armyUnitPrefab, theArmyContentPanel.transform);
                instantiated.GetComponent<ArmyUnitUI_Item>().Initialize(country, country.Army.Units[i], battleManager, regionPlacement);
            } else
            {
                GameObject instantiated = Instantiate(armyUnitWithAdditionalTextPrefab, theArmyContentPanel.transform);
                instantiated.GetComponent<ArmyUnitUI_Item>().Initialize(country, country.Army.Units[i], battleManager, regionPlacement);
            }
        }

        MainMenuManager.ClearPhysicalList<StoreUnitUI_Item>(storeContentPanel);
        for (int i = 0; i < resourcesManager.UnitInfos.Count; i++)
        {
            // Only unit infos marked buyable get a store entry. The others stay out of the shop.
            if (resourcesManager.UnitInfos[i].IsBuyable)
            {
                GameObject instantiated = Instantiate(storeUnitPrefab, storeContentPanel.transform);
                instantiated.GetComponent<StoreUnitUI_Item>().Initialize(country, resourcesManager.UnitInfos[i]);
            }
        }

        // Teasers are cleared from the same panel as store entries, so neither kind builds up
        // across refreshes.
        MainMenuManager.ClearPhysicalList<CharacterCollectionTeaser>(storeContentPanel);

        // Teasers come only from this serialized list and do not depend on the country.
        foreach (UnitInfo item in characterInfosForCollectionHint)
        {
            CharacterCollectionTeaser instantiated = Instantiate(characterCollectionTeaserPrefab, storeContentPanel.transform);
            instantiated.GetComponent<CharacterCollectionTeaser>().Initialize(item);
        }
    }

    // Start is called before the first frame update
    void Start()
    {
        
    }
}
