// The strategy map's world parts: region bonuses, buildings, items, artifacts and region tags
// in the resources; the district names read from the shipped text file; the region panel with its
// buildings and the governor, searcher and hospital slots; the artifact search window and item toast.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Localization;
using UnityEngine.UI;
using UnityStub;
using static StrategyKit;

/// <summary>
/// Fills the resources manager's lists and builds the map's region panel, character slots,
/// inventory and notice windows, then hands off to the story, AI event and era builders.
/// </summary>
public static class StrategyWorld
{
    /// <summary>
    /// File name handed to the district names generator, which reads the names from it.
    /// </summary>
    public const string DistrictNamesFile = "DistrictNames.txt";
    /// <summary>
    /// These ids link the item and tag definitions made in Resources to the spawn rules in Build;
    /// each must be the same value in both places.
    /// </summary>
    public static readonly GameId HerbsId = new GameId("core.item.healing_herbs");
    public static readonly GameId PurseId = new GameId("core.item.gold_purse");
    public static readonly GameId CrownId = new GameId("core.artifact.old_crown");
    public static readonly GameId ForestId = new GameId("core.region_tag.forest");
    public static readonly GameId HillsId = new GameId("core.region_tag.hills");

    // Data of the resources manager, set before it wakes.
    public static void Resources(ResourcesManager resources)
    {
        // Every existing bonus gets empty override and extra descriptions; only VictoryPoints
        // bonuses also get quantities: +2 victory points on activation, +1 each move while
        // passive, and +3 gold each move with a built building.
        foreach (RegionBonusInfo bonus in Get<List<RegionBonusInfo>>(resources, "regionBonuses"))
        {
            Set(bonus, "overridedDescriprion", new LocalizedString());
            Set(bonus, "additionalDescription", new LocalizedString());
            if (bonus.GetRegionBonusType != E_RegionBonus.VictoryPoints) continue;
            Set(bonus, "resoursesChangesOnRegionActivation", new List<enum_quantity<E_Resource>> { Quantity(E_Resource.VictoryPoints, 2) });
            Set(bonus, "resoursesChangesEveryMoveOnPassive", new List<enum_quantity<E_Resource>> { Quantity(E_Resource.VictoryPoints, 1) });
            Set(bonus, "resoursesChangesEveryMoveWithBuiltBuilding", new List<enum_quantity<E_Resource>> { Quantity(E_Resource.Gold, 3) });
        }
        // The two buildings are appended to the list already held by the resources manager.
        Get<List<BuildingInfo>>(resources, "buildingsInfos").AddRange(new[]
        {
            MakeBuilding(E_Building.BonusProduction, "Bonus production", 10, true),
            MakeBuilding(E_Building.CentralRegion, "Central region", 20, false),
        });
        // Herbs carry only a character effect and are spendable; the purse carries only a country
        // effect of +1 gold each turn.
        Get<List<ItemSO>>(resources, "itemInfos").AddRange(new[]
        {
            MakeItem(HerbsId, "Healing herbs", false, new CharacterItemEffect { defencePointsRestoreBonusPerTurn = 1, defencePointsRestoreBonusOnSpend = 2, defencePointsBonusOnActivation = 1 }, null),
            MakeItem(PurseId, "Gold purse", false, null, new CountryItemEffect { resourceChangesEveryTurn = new List<enum_quantity<E_Resource>> { Quantity(E_Resource.Gold, 1) } }),
        });
        // The entry at index 1 of itemInfos gets finite integrity with a maximum of 120.
        ItemDefinition purse = Get<List<ItemSO>>(resources, "itemInfos")[1].itemDefinition;
        purse.hasInfiniteIntegrity = false;
        purse.maxIntegrity = 120;
        // The crown is an artifact with no character effect, so it cannot be spent; on activation
        // it raises the gold limit by 50.
        Get<List<ItemSO>>(resources, "artifactsInfos").Add(MakeItem(CrownId, "Old crown", true, null,
            new CountryItemEffect { resourceLimitChangesOnActivation = new List<enum_quantity<E_Resource>> { Quantity(E_Resource.Gold, 50) } }));
        // The era builder adds its resources before the region tags are appended.
        StrategyEras.Resources(resources);
        List<RegionTagSO> tags = Get<List<RegionTagSO>>(resources, "regionTagInfos");
        // Each tag's asset name and both of its localization keys are the id value, so the forest
        // tag is looked up as "core.region_tag.forest" in both Names_and_Terms and Descriptions.
        foreach (GameId id in new[] { ForestId, HillsId })
        {
            RegionTagSO tag = ScriptableObject.CreateInstance<RegionTagSO>();
            tag.name = id.Value;
            Set(tag, "id", id);
            Set(tag, "tagName", Loc("Names_and_Terms", id.Value));
            Set(tag, "tagDescription", Loc("Descriptions", id.Value));
            tags.Add(tag);
        }
    }

    /// <summary>
    /// Every building gives +1 gold each turn; destroyOnLoss picks whether it is lost with its
    /// region, true for bonus production and false for the central region.
    /// </summary>
    static BuildingInfo MakeBuilding(E_Building type, string name, int goldCost, bool destroyOnLoss)
    {
        BuildingInfo info = ScriptableObject.CreateInstance<BuildingInfo>();
        info.name = name;
        info.buildingType = type;
        info.buildingName = Loc("Names_and_Terms", name);
        // The cost is stored as a negative change, so a cost of 10 becomes -10 gold.
        info.buildingCost.Add(Quantity(E_Resource.Gold, -goldCost));
        info.resoursesChangesEveryTurn.Add(Quantity(E_Resource.Gold, 1));
        // Only the central region raises the gold limit, by 20, on activation.
        if (type == E_Building.CentralRegion) info.resourseLimitsChangesOnActivation.Add(Quantity(E_Resource.Gold, 20));
        info.destroyOnLoosingRegion = destroyOnLoss;
        return info;
    }

    static ItemSO MakeItem(GameId id, string name, bool artifact, CharacterItemEffect characterEffect, CountryItemEffect countryEffect)
    {
        ItemSO item = ScriptableObject.CreateInstance<ItemSO>();
        item.name = name;
        Set(item, "id", id);
        // Both effect lists are always present, empty when their effect is null, and an item can
        // be spent only when it has a character effect.
        item.itemDefinition = new ItemDefinition
        {
            gameId = id,
            itemName = Loc("Names_and_Terms", name),
            itemDescription = Loc("Descriptions", name),
            isArtifact = artifact,
            canBeSpend = characterEffect != null,
            characterItemEffects = characterEffect != null ? new List<CharacterItemEffect> { characterEffect } : new List<CharacterItemEffect>(),
            countryItemEffects = countryEffect != null ? new List<CountryItemEffect> { countryEffect } : new List<CountryItemEffect>(),
            resourceBaseCost = new List<enum_quantity<E_Resource>>(),
        };
        return item;
    }

    // The scene's world parts; the game manager is still asleep.
    public static void Build(GameManager gameManager, GameObject map, Transform canvas)
    {
        Set(map.AddComponent<DistrictNamesGenerator>(), "filePath", DistrictNamesFile);
        // The tag and item rules use the ids defined in Resources, so the forest and hills tags
        // and the herbs and crown items they name exist in the resources manager.
        Set(gameManager, "regionTagSpawnRules", new List<RegionTagSpawnRuleDefinition> { new RegionTagSpawnRuleDefinition(ForestId, new[] { HillsId }, 2, 4) });
        Set(gameManager, "itemSpawnRules", new List<ItemSpawnRuleDefinition>
        {
            new ItemSpawnRuleDefinition(HerbsId, new[] { ForestId }),
            new ItemSpawnRuleDefinition(CrownId, null, new[] { ForestId }, null, 1, 2),
        });

        // The characters that serve in regions: the leader governs (with gold) and searches.
        UnitInfo leader = ResourcesManager.Instance.GetUnitInfo(CoreUnitIds.ShadowLeaderCustom);
        // The custom leader can be assigned to regions, earns 4 gold each turn while assigned, and
        // searches for artifacts at speed 250.
        Set(leader, "isAssignableInRegions", true);
        Set(leader, "resourseChangesEveryTurnOnRegionAssign", new List<enum_quantity<E_Resource>> { Quantity(E_Resource.Gold, 4) });
        Set(leader, "artifactSearchSpeed", 250f);

        DistrictUI districtUI = Wire(Add<DistrictUI>("District panel", canvas, false), "productionItemsParent");
        // productionItemsParent is set here to a Buildings child created for the panel.
        Set(districtUI, "productionItemsParent", Go("Buildings", districtUI.transform).transform);
        Button("Close", districtUI.transform, districtUI.Close);
        DistrictProductionItem productionItem;
        ArmyUnitUI_Item armyItem;
        StoreUnitUI_Item storeItem;
        // The objects added in this block serve as templates: the building row goes to the
        // district panel and the store and army rows to the army picker.
        using (Engine.Prefabs())
        {
            storeItem = Wire(Add<StoreUnitUI_Item>("Store unit"));
            productionItem = Wire(Add<DistrictProductionItem>("Building"));
            productionItem.Button.onClick.AddListener(productionItem.ButtonPressed);
            armyItem = Wire(Add<ArmyUnitUI_Item>("Army unit"));
            Get<Button>(armyItem, "buttonPlaceInRegion").onClick.AddListener(armyItem.ChooseForRegionPlacement);
            InventoryButton(armyItem.transform, armyItem.OpenInventory);
        }
        Set(districtUI, "productionItemPrefab", productionItem);

        StandartWindow picker = Add<StandartWindow>("Army picker", canvas, false);
        TheArmyUI army = Wire(picker.gameObject.AddComponent<TheArmyUI>());
        // Both army unit prefab fields point at the same army row.
        foreach (string prefab in new[] { "armyUnitPrefab", "armyUnitWithAdditionalTextPrefab" }) Set(army, prefab, armyItem.gameObject);
        Set(army, "storeUnitPrefab", storeItem.gameObject);
        Button("Close", picker.transform, picker.CloseRequest);
        List<AssignCharacterRegionUI> slots = new List<AssignCharacterRegionUI>();
        // One slot is made per mode, named after it, with hint key mode plus " hint", so "Governor
        // hint", "Searcher hint" and "Hospital hint".
        foreach (CharacterRegionAssignment mode in new[] { CharacterRegionAssignment.Governor, CharacterRegionAssignment.Searcher, CharacterRegionAssignment.Hospital })
        {
            AssignCharacterRegionUI slot = Add<AssignCharacterRegionUI>(mode.ToString(), districtUI.transform, false);
            Set(slot, "mode", mode);
            Set(slot, "rootGameObject", slot.gameObject);
            Set(slot, "theArmyUI", army);
            Set(slot, "theArmyUIStandartWindow", picker);
            Set(slot, "audioSource", slot.gameObject.AddComponent<AudioSource>());
            Set(slot, "noneCharacterString", Loc("UI", "None"));
            Set(slot, "defaultHintString", Loc("UI", mode + " hint"));
            Set(slot, "searchCompleteString", Loc("UI", "Search complete"));
            Set(slot, "searchSpeedString", Loc("UI", "Search speed"));
            Wire(slot);
            Get<UnityEngine.Localization.Components.LocalizeStringEvent>(slot, "searchProgressLocalizedTextEvent").StringReference = Loc("UI", "Search progress");
            // The slot's own handler is added before the picker's Open, so a press runs the
            // handler first and then opens the army picker.
            Get<Button>(slot, "addCharacterButton").onClick.AddListener(slot.AddCharacterButtonPressed);
            Get<Button>(slot, "addCharacterButton").onClick.AddListener(picker.Open);
            // The slot is activated only after its fields, texts and listeners are set.
            slot.gameObject.SetActive(true);
            slots.Add(slot);
        }
        Set(districtUI, "assignmentSlots", slots);
        gameManager.districtUI = districtUI;

        ArtifactSearchCompletedWindow window;
        using (Engine.Prefabs())
        {
            window = Add<ArtifactSearchCompletedWindow>("Artifact search completed");
            // The window's Close button calls CloseRequest on the StandartWindow added to this
            // same template.
            Set(window, "standartWindow", window.gameObject.AddComponent<StandartWindow>());
            Set(window, "artifactFoundString", Loc("UI", "Artifact found"));
            Set(window, "artifactNotFoundString", Loc("UI", "Nothing found"));
            Wire(window);
            Button("Close", window.transform, Get<StandartWindow>(window, "standartWindow").CloseRequest);
        }
        Set(gameManager, "artifactSearchCompletedWindowPrefab", window);
        ItemDiscoveryToast toast = Add<ItemDiscoveryToast>("Item found", canvas);
        Wire(toast);
        // The toast starts with its root hidden.
        Get<GameObject>(toast, "root").SetActive(false);
        Set(gameManager, "itemDiscoveryToast", toast);
        // The inventory, story, AI event and era parts are built after the panels above, all under
        // the same canvas and game manager.
        BuildInventory(gameManager, canvas);
        StrategyStory.Build(gameManager, canvas);
        StrategyAIEvents.Build(gameManager, canvas);
        StrategyEras.Build(gameManager, canvas);

        StatsContainer hud = Add<StatsContainer>("Resources", canvas);
        ResStatContainer counter;
        using (Engine.Prefabs())
        {
            counter = Wire(Add<ResStatContainer>("Counter"));
            // Three status sprites are added in the order Stagnation, Falling, Rising.
            Get<List<Sprite>>(counter, "stats_status_images").AddRange(new[] { Sprite("Stagnation"), Sprite("Falling"), Sprite("Rising") });
        }
        Set(hud, "resStatPrefab", counter);
    }

    static Sprite Sprite(string name)
    {
        // A blank 1 by 1 texture, the whole texture as its rect, pivot at the corner and 100
        // pixels per unit; only the name tells the sprites apart.
        Sprite sprite = UnityEngine.Sprite.Create(new Texture2D(1, 1), new Rect(0, 0, 1, 1), Vector2.zero, 100f);
        sprite.name = name;
        return sprite;
    }

    // The inventory window: the character's items and the country's, the selected item's text and its Give button.
    static void BuildInventory(GameManager gameManager, Transform canvas)
    {
        // The inventory window's Give button passes the selected item through the window's UI
        // component.
        StandartWindow window = Add<StandartWindow>("Inventory", canvas, false);
        InventoryWindowUI windowUI = Wire(window.gameObject.AddComponent<InventoryWindowUI>());
        Button("Close", window.transform, window.CloseRequest);
        Button("Give", window.transform, windowUI.GiveSelectedItem);
        InventoryItemUI slot;
        using (Engine.Prefabs())
        {
            slot = Wire(Add<InventoryItemUI>("Item"), "tooltip");
            // Each item slot's tooltip is a simple string trigger added to the slot itself.
            Set(slot, "tooltip", slot.gameObject.AddComponent<TooltipTriggerSimpleString>());
        }
        foreach (string owner in new[] { "characterInventoryUI", "countryInventoryUI" })
        {
            // The owner string is both the game manager field the inventory goes into and the
            // choice of its label; both inventories share one item template and hold their items
            // under their own transforms.
            InventoryUI inventory = Add<InventoryUI>(owner == "characterInventoryUI" ? "Character items" : "Country items", window.transform);
            Set(inventory, "itemPrefab", slot);
            Set(inventory, "itemsParent", inventory.transform);
            Set(gameManager, owner, inventory);
        }
        // The game manager gets both the window and its UI component.
        Set(gameManager, "inventoryWindow", window);
        Set(gameManager, "inventoryWindowUI", windowUI);
    }
}
