// The strategy game's map: twelve districts in a ring shared by four countries, the leaders, and the
// battle board with its screens. GameManager starts a new game on the first frame (or continues the
// session MainMenuManager.sessionToLoad names).
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.Localization;
using UnityEngine.UI;
using UnityStub;
using static StrategyKit;

public static partial class StrategyMapScene
{
    /// <summary>
    /// Number of districts in the ring. It sets both the angle step of their positions and the
    /// wrap-around of their neighbour links, and the four capitals 0, 3, 6 and 9 are spaced 12 / 4
    /// = 3 apart.
    /// </summary>
    public const int DistrictCount = 12;

    // Each part of the strategy game adds what it needs before the GameManager wakes (one file each: StrategyMapScene.<Part>.cs).
    static partial void UnitsAndBattles(GameManager gameManager, BattleManager battleManager, Transform canvas);

    /// <summary>
    /// Builds the whole scene in a fixed order. Statics are reset and profiles ensured first, and
    /// the GameManager is created inactive. Then ResourcesManager is filled, and the map, leaders
    /// and battle board are made and handed to the GameManager. The parts add their own pieces, and
    /// the GameManager is activated last so that its Awake finds every field already set.
    /// </summary>
    [Scene("StrategyMap")]
    static void Build()
    {
        ResetStatics();
        EnsureProfiles();

        GameManager gameManager = Add<GameManager>("GameManager", null, false);
        BuildResources();
        StrategyMeta.Music(Add<MusicManager>("MusicManager"));
        Add<InputManager>("InputManager");
        Wire(Add<SubtitlesManager>("SubtitlesManager"));
        CameraController camera = Add<CameraController>("CameraController");
        RenderTextureScreenshot screenshotMaker = Add<RenderTextureScreenshot>("Screenshot camera");
        // The screenshot maker renders through a Camera component of its own, added on its own
        // object.
        screenshotMaker.targetCamera = screenshotMaker.gameObject.AddComponent<Camera>();

        GameObject map = Go("World_map");
        List<District> districts = new List<District>();
        for (int i = 0; i < DistrictCount; i++)
        {
            District district = Add<District>("District " + i, map.transform);
            district.id = i;
            // Places district i on a circle of radius 10 in the XZ plane at i × 30 degrees:
            // district 0 sits at (10, 0, 0) and district 3 at about (0, 0, 10).
            district.transform.position = new Vector3(Mathf.Cos(i * Mathf.PI * 2 / DistrictCount) * 10, 0, Mathf.Sin(i * Mathf.PI * 2 / DistrictCount) * 10);
            Set(district, "spriteRenderer", district.gameObject.AddComponent<SpriteRenderer>());
            districts.Add(district);
        }
        // The links are made in a second pass, because each district needs its later neighbour to
        // exist already.
        for (int i = 0; i < DistrictCount; i++)
        {
            districts[i].nearbyDistricts.Add(districts[(i + 1) % DistrictCount]);
            // Adding DistrictCount before the modulo keeps the left side non-negative. For
            // district 0, (0 + 12 - 1) % 12 = 11, while (0 - 1) % 12 would be -1 in C#.
            districts[i].nearbyDistricts.Add(districts[(i + DistrictCount - 1) % DistrictCount]);
        }

        GameObject leaders = Go("Leaders");
        List<LeaderMonoBehaviour> leaderMonoBehaviours = new List<LeaderMonoBehaviour>();
        // The four leaders are added in this country order, and leaderMonoBehaviours keeps that
        // order for the GameManager.
        foreach (E_Country country in new[] { E_Country.ShadowLands, E_Country.TheUnifiedKingdom, E_Country.TheWarTribe, E_Country.Expedition })
        {
            leaderMonoBehaviours.Add(BuildLeader("Leader " + country, leaders.transform, country.ToString()));
        }
        // The grown Uniter's leader gets its own lines ("UniterYA") and starts inactive. It is
        // handed to the GameManager on a field of its own instead of in the list.
        LeaderMonoBehaviour youngAdultUniter = BuildLeader("Leader TheUnifiedKingdom YA", leaders.transform, "UniterYA");
        youngAdultUniter.gameObject.SetActive(false);

        GameObject canvas = Go("Canvas");
        // The EventSystem delivers pointer clicks to the Buttons and the pointer enter and exit
        // events to the tiles' EventTriggers.
        Add<UnityEngine.EventSystems.EventSystem>("EventSystem");
        BattleManager battleManager = BuildBattleManager(canvas.transform);

        Set(gameManager, "worldMap", map);
        Set(gameManager, "battleManager", battleManager);
        Set(gameManager, "cameraController", camera);
        Set(gameManager, "screenshotMaker", screenshotMaker);
        Set(gameManager, "leaderMonoBehaviours", leaderMonoBehaviours);
        Set(gameManager, "youngAdultUniterMonoBehaviour", youngAdultUniter);
        // The capitals are every third district of the ring.
        Set(gameManager, "capitalDistrictIds", new List<int> { 0, 3, 6, 9 });
        Button endTurn = Button("End turn", canvas.transform, gameManager.EndTurn);
        // UnitsAndBattles is a partial method with no return value, so if no part of the class
        // implements it, C# removes this call.
        UnitsAndBattles(gameManager, battleManager, canvas.transform);
        StrategyWorld.Build(gameManager, map, canvas.transform);
        StrategyMeta.Map(gameManager);
        gameManager.gameObject.SetActive(true);
    }

    /// <summary>
    /// Fills the ResourcesManager while it is inactive: the unit list, the region bonuses, empty
    /// lists for the catalogues it is not given, the localized names and the confirm box prefab.
    /// StrategyWorld.Resources adds to it before it is activated at the end.
    /// </summary>
    static void BuildResources()
    {
        ResourcesManager resources = Add<ResourcesManager>("ResourcesManager", null, false);
        Ability strike = MakeAbility("Strike", 3, 0);
        Ability guard = MakeAbility("Guard", 2, -1);
        // Seven unit infos: five leaders with the Leader classification and two plain units. Only
        // the soldier takes its id from a new GameId rather than from CoreUnitIds.
        List<UnitInfo> units = new List<UnitInfo>
        {
            MakeUnitInfo(CoreUnitIds.ShadowLeaderCustom, typeof(Unit_TheShadowLeader), E_UnitClassification.Leader, "The Shadow Leader", 6, 3, 0, strike, guard, guard),
            MakeUnitInfo(CoreUnitIds.UniterTeen, typeof(Unit_TheUniterTeen), E_UnitClassification.Leader, "The Teen Uniter", 5, 3, 0, strike, guard),
            MakeUnitInfo(CoreUnitIds.UniterYoungAdult, typeof(Unit_TheUniterYA), E_UnitClassification.Leader, "The Uniter", 6, 3, 0, strike, guard),
            MakeUnitInfo(CoreUnitIds.Conqueror, typeof(Unit_TheConqueror), E_UnitClassification.Leader, "The Conqueror", 7, 3, 0, strike, guard),
            MakeUnitInfo(CoreUnitIds.Explorer, typeof(Unit_TheExplorer), E_UnitClassification.Leader, "The Explorer", 5, 3, 0, strike, guard),
            MakeUnitInfo(CoreUnitIds.Wolf, typeof(Unit_AWolf), E_UnitClassification.Unit, "A Wolf", 3, 1, 0, strike),
            MakeUnitInfo(new GameId("core.unit.soldier"), typeof(Unit), E_UnitClassification.Unit, "A Soldier", 4, 1, 10, strike),
        };
        Set(resources, "unitInfos", units);
        Set(resources, "regionBonuses", new List<RegionBonusInfo> { MakeRegionBonus(E_RegionBonus.None), MakeRegionBonus(E_RegionBonus.VictoryPoints) });
        // Catalogues with no entries are given empty lists rather than left null.
        Set(resources, "buildingsInfos", new List<BuildingInfo>());
        Set(resources, "itemInfos", new List<ItemSO>());
        Set(resources, "artifactsInfos", new List<ItemSO>());
        Set(resources, "regionTagInfos", new List<RegionTagSO>());
        Set(resources, "startBanters", new List<Banter>());
        Set(resources, "commonButtonClickSounds", new List<AudioClip>());
        List<enum_string_image<E_Resource>> resourceInfos = new List<enum_string_image<E_Resource>>();
        // One entry per value of the enum, looked up in the "Names_and_Terms" table under the
        // value's own name. A value added to the enum gets its entry here with no change to this
        // code.
        foreach (E_Resource r in Enum.GetValues(typeof(E_Resource))) resourceInfos.Add(new enum_string_image<E_Resource> { enumVariable = r, localizedString = Loc("Names_and_Terms", r.ToString()) });
        Set(resources, "resources", resourceInfos);
        List<enum_string_image<E_Country>> countryInfos = new List<enum_string_image<E_Country>>();
        foreach (E_Country c in Enum.GetValues(typeof(E_Country))) countryInfos.Add(new enum_string_image<E_Country> { enumVariable = c, localizedString = Loc("Names_and_Terms", c.ToString()) });
        Set(resources, "countries", countryInfos);
        List<enum_string_image<E_UnitClassification>> classes = new List<enum_string_image<E_UnitClassification>>();
        foreach (E_UnitClassification c in Enum.GetValues(typeof(E_UnitClassification))) classes.Add(new enum_string_image<E_UnitClassification> { enumVariable = c, localizedString = Loc("Names_and_Terms", c.ToString()) });
        Set(resources, "unitClassifications", classes);
        List<enum_localizedString<E_Leader>> leaderNames = new List<enum_localizedString<E_Leader>>();
        foreach (E_Leader l in Enum.GetValues(typeof(E_Leader))) leaderNames.Add(new enum_localizedString<E_Leader> { enumVariable = l, localizedString = Loc("Names_and_Terms", l.ToString()) });
        Set(resources, "leaderNames", leaderNames);

        // The confirm box is made as a prefab whose StandartWindow is set to destroy on close.
        ConfirmBox confirmBox;
        using (Engine.Prefabs())
        {
            confirmBox = Wire(Add<ConfirmBox>("ConfirmBox"), "standartWindow");
            Set(confirmBox, "standartWindow", Set(confirmBox.gameObject.AddComponent<StandartWindow>(), "destroyOnClose", true));
            Button("Confirm", confirmBox.transform, confirmBox.Confirm);
            Button("Cancel", confirmBox.transform, confirmBox.Cancel);
        }
        Set(resources, "confirmBoxPrefab", confirmBox);
        StrategyWorld.Resources(resources);
        resources.gameObject.SetActive(true);
    }

    /// <summary>
    /// Builds one leader with its lines and Animator, and adds its diplomacy buttons. It then moves
    /// the name text, line text, icon and diplomacy buttons under the dialog window, so they show
    /// and hide with that window, which starts hidden. Only the Talk button stays on the leader
    /// itself.
    /// </summary>
    static LeaderMonoBehaviour BuildLeader(string name, Transform parent, string linesOf)
    {
        LeaderMonoBehaviour leader = Add<LeaderMonoBehaviour>(name, parent);
        leader.lines = MakeLeaderLines(linesOf);
        leader.Animator = leader.gameObject.AddComponent<Animator>();
        Wire(leader, "lines", "declareWarButton", "proposePeaceButton");
        StandartWindow dialog = Get<StandartWindow>(leader, "dialogWindow");
        Transform buttons = Get<GameObject>(leader, "diplomacyButtons").transform;
        Set(leader, "declareWarButton", Button("Declare war", buttons, leader.DeclareWarButton));
        Set(leader, "proposePeaceButton", Button("Propose peace", buttons, leader.ProposePeaceButton));
        Button("Close", dialog.transform, dialog.CloseRequest);
        Button("Talk", leader.transform, leader.OpenDialogUI);
        // SetParent with false keeps each moved object's local position, rotation and scale rather
        // than its world placement.
        foreach (string field in new[] { "leaderNameText", "lineText", "leaderIcon" }) Get<Component>(leader, field).transform.SetParent(dialog.transform, false);
        buttons.SetParent(dialog.transform, false);
        dialog.gameObject.SetActive(false);
        return leader;
    }

    /// <summary>
    /// Builds the battle board's prefabs inside the Engine.Prefabs scope and gives them to the
    /// BattleManager. It prepares the two teams with empty lists, hides all four screens, and fills
    /// both teams from the same prefabs.
    /// </summary>
    static BattleManager BuildBattleManager(Transform canvas)
    {
        BattleManager battleManager = Add<BattleManager>("BattleManager", canvas, false);

        UnitOnBattleboard boardUnit;
        AbilityUIitem abilityItem;
        AbilityPassiveUIitem passiveItem;
        StorySequencePlayer instruction;
        ArmyUnitUI_Item armyItem;
        StoreUnitUI_Item storeItem;
        using (Engine.Prefabs())
        {
            boardUnit = Add<UnitOnBattleboard>("Unit on battleboard");
            boardUnit.gameObject.AddComponent<Image>();
            Set(boardUnit, "holdable", boardUnit.gameObject.AddComponent<Holdable>());
            Set(boardUnit, "audioSource", boardUnit.gameObject.AddComponent<AudioSource>());
            boardUnit.gameObject.AddComponent<Animator>();
            Wire(boardUnit);
            // No unit starts shielded or frozen: the hints start off (IsShielded switches its hint only on a change).
            Get<GameObject>(boardUnit, "shieldHint").SetActive(false);
            Get<GameObject>(boardUnit, "freezingHint").SetActive(false);
            EffectsTextManager effects = Get<EffectsTextManager>(boardUnit, "effectsTextManager");
            Set(effects, "effectTextPrefab", Prefab(Add<TMPro.TextMeshProUGUI>("Effect text")).gameObject);
            AddEffectSpots(effects);

            abilityItem = Add<AbilityUIitem>("Ability");
            Set(abilityItem, "holdable", abilityItem.gameObject.AddComponent<Holdable>());
            Wire(abilityItem);
            Set(abilityItem, "actionPointsSpendingItemPrefab", Add<Image>("Action point").gameObject);
            // The tooltip's action points: the keys the tile reads, the signed number it passes filled in.
            LocalizationStore.Set("en", "UI", "Will need -{variable} Action Points", "Will need {variable} Action Points");
            // Unlike the need text above it, this text keeps the sign that its key carries.
            LocalizationStore.Set("en", "UI", "Will add +{variable} Action Points", "Will add +{variable} Action Points");
            HoverTooltip(abilityItem, abilityItem.ShowTooltip, abilityItem.HideTooltip);
            passiveItem = Add<AbilityPassiveUIitem>("Passive ability");
            Set(passiveItem, "holdable", passiveItem.gameObject.AddComponent<Holdable>());
            Wire(passiveItem);
            HoverTooltip(passiveItem, passiveItem.ShowTooltip, passiveItem.HideTooltip);

            // This one instruction prefab serves all four first-time instructions of the
            // BattleManager.
            instruction = Add<StorySequencePlayer>("Instruction");
            Wire(instruction, "standartWindow");

            armyItem = Wire(Add<ArmyUnitUI_Item>("Army unit"));
            storeItem = Wire(Add<StoreUnitUI_Item>("Store unit"));
        }
        Set(battleManager, "unitOnBattleboardPrefab", boardUnit.gameObject);
        Set(battleManager, "firstAttackInstructionPrefab", instruction);
        Set(battleManager, "firstDefenceInstructionPrefab", instruction);
        Set(battleManager, "firstPreparationPhaseInstructionPrefab", instruction);
        Set(battleManager, "firstBattlePhaseInstructionPrefab", instruction);

        // The teams are given empty lists here so that BuildTeam can add to them. Wire is told
        // about leftTeam, rightTeam and currentTurnTeam by name.
        battleManager.leftTeam = new Team { placementPoints = new List<UnitBattlePlace>(), actionPointImages = new List<Image>() };
        battleManager.rightTeam = new Team { placementPoints = new List<UnitBattlePlace>(), actionPointImages = new List<Image>() };
        Wire(battleManager, "leftTeam", "rightTeam", "currentTurnTeam");
        GameObject preview = Get<GameObject>(battleManager, "battlePreviewScreen");
        BattleStartingScreen previewTexts = Wire(preview.AddComponent<BattleStartingScreen>());
        Get<TMPro.TMP_Text>(previewTexts, "attackingCountryRoleText").text = "Attacker";
        Get<TMPro.TMP_Text>(previewTexts, "attackingCountryEffectsText").text = "Places first; takes the region on victory.";
        Get<TMPro.TMP_Text>(previewTexts, "defendingCountryRoleText").text = "Defender";
        Get<TMPro.TMP_Text>(previewTexts, "defendingCountryEffectsText").text = "Keeps the region unless beaten.";
        // Retreat on the preview screen and each team's Leave region button call the same
        // PlayerChoosedToRetreat.
        Button("Start battle", preview.transform, battleManager.PlayerChoosedToStartBattle);
        Button("Retreat", preview.transform, battleManager.PlayerChoosedToRetreat);
        preview.SetActive(false);
        Get<GameObject>(battleManager, "battleScreen").SetActive(false);
        BattleOverScreen over = Get<BattleOverScreen>(battleManager, "battleOverScreen");
        Button("Close", over.transform, battleManager.Close);
        over.gameObject.SetActive(false);
        Get<DeathScreen>(battleManager, "deathScreenScreen").gameObject.SetActive(false);

        // Both teams share the same ability, passive, army and store prefabs.
        BuildTeam(battleManager, battleManager.leftTeam, "Left team", abilityItem, passiveItem, armyItem, storeItem);
        BuildTeam(battleManager, battleManager.rightTeam, "Right team", abilityItem, passiveItem, armyItem, storeItem);
        battleManager.gameObject.SetActive(true);
        return battleManager;
    }

    // An ability tile's tooltip opens while the pointer is over the tile and closes when it leaves
    // (the tile's EventTrigger, as in the prefab); the tooltip starts closed.
    static void HoverTooltip(Component tile, UnityAction<BaseEventData> open, UnityAction<BaseEventData> close)
    {
        // PointerEnter calls open and PointerExit calls close. The panel is hidden at the end, so
        // the first hover is what shows it.
        EventTrigger trigger = tile.gameObject.AddComponent<EventTrigger>();
        EventTrigger.Entry enter = new EventTrigger.Entry { eventID = EventTriggerType.PointerEnter };
        enter.callback.AddListener(open);
        EventTrigger.Entry exit = new EventTrigger.Entry { eventID = EventTriggerType.PointerExit };
        exit.callback.AddListener(close);
        trigger.triggers.Add(enter);
        trigger.triggers.Add(exit);
        Get<GameObject>(tile, "tooltipPanel").SetActive(false);
    }

    // The trigger's calls, bound to the tile itself so that each copy of the prefab calls its own tile.
    static void ShowTooltip(this AbilityUIitem tile, BaseEventData _) { tile.OpenTooltip(); }
    static void HideTooltip(this AbilityUIitem tile, BaseEventData _) { tile.CloseTooltip(); }
    static void ShowTooltip(this AbilityPassiveUIitem tile, BaseEventData _) { tile.OpenTooltip(); }
    static void HideTooltip(this AbilityPassiveUIitem tile, BaseEventData _) { tile.CloseTooltip(); }

    // A spot for the effect texts of every corner (placementSpot is the manager's private struct).
    static void AddEffectSpots(EffectsTextManager effects)
    {
        // placementSpot is not public, so its type is fetched by reflection and the manager's list
        // is filled through the non-generic IList.
        Type spotType = typeof(EffectsTextManager).GetNestedType("placementSpot", System.Reflection.BindingFlags.NonPublic);
        System.Collections.IList spots = Get<System.Collections.IList>(effects, "placementSpots");
        // One spot per E_Corner value, each on its own child object named after the corner.
        foreach (E_Corner corner in Enum.GetValues(typeof(E_Corner)))
        {
            // The fields are set on the new object before it is added. If placementSpot is a value
            // type, the list keeps a copy made at Add, and later changes to spot would not reach
            // it.
            object spot = Activator.CreateInstance(spotType);
            spotType.GetField("corner").SetValue(spot, corner);
            spotType.GetField("transform").SetValue(spot, Go("Spot " + corner, effects.transform).transform);
            spots.Add(spot);
        }
    }

    /// <summary>
    /// Builds one team's object under the BattleManager: six placement points named 0 to 5, the
    /// ready, auto and skip buttons, the selected-unit panel, the army UI with its prefabs, its
    /// texts and five action-point images.
    /// </summary>
    static void BuildTeam(BattleManager battleManager, Team team, string name, AbilityUIitem abilityItem, AbilityPassiveUIitem passiveItem, ArmyUnitUI_Item armyItem, StoreUnitUI_Item storeItem)
    {
        Transform root = Go(name, battleManager.transform).transform;
        Set(team, "battleManager", battleManager);
        for (int i = 0; i < 6; i++)
        {
            UnitBattlePlace place = Add<UnitBattlePlace>(i.ToString(), root);
            place.gameObject.AddComponent<Image>();
            Set(place, "battleManager", battleManager);
            Wire(place);
            team.placementPoints.Add(place);
        }
        team.readyButton = Button("Ready", root, battleManager.CurrentTeamReady);
        team.selectedUnitUI = Wire(Add<SelectedUnitPanel>("Selected unit", root));
        Set(team.selectedUnitUI, "abilityPrefab", abilityItem.gameObject);
        Set(team.selectedUnitUI, "abilityPassivePrefab", passiveItem.gameObject);
        team.armyUIParent = Go("Army", root);
        team.armyUI = Wire(Add<TheArmyUI>("Army UI", team.armyUIParent.transform));
        Set(team.armyUI, "armyUnitPrefab", armyItem.gameObject);
        Set(team.armyUI, "armyUnitWithAdditionalTextPrefab", armyItem.gameObject);
        Set(team.armyUI, "storeUnitPrefab", storeItem.gameObject);
        Button("Auto placement", team.armyUIParent.transform, battleManager.AutoPlayerUnitPlacement);
        team.leaderNameText = Text("Leader name", root);
        team.currentActionPointsText = Text("Action points", root);
        for (int i = 0; i < 5; i++) team.actionPointImages.Add(Add<Image>("Action point " + i, root));
        team.buttonsContainer = Go("Buttons", root);
        // The Auto turn, Leave region and Skip turn buttons share the Buttons container, which the
        // team keeps as buttonsContainer.
        team.autoTurnButton = Button("Auto turn", team.buttonsContainer.transform, battleManager.AutoTurnDebugButton).gameObject;
        team.leaveRegionButton = Button("Leave region", team.buttonsContainer.transform, battleManager.PlayerChoosedToRetreat).gameObject;
        team.skipTurnButton = Button("Skip turn", team.buttonsContainer.transform, battleManager.SkipCurrentTurn);
    }
}
