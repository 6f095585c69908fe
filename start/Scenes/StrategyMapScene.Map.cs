// The strategy map's part for what the map shows of the leaders and characters: the
// diplomacy portraits, the overlays, the character-collection status in the store, the red dots,
// the Teen Uniter's growing up and the leader art at war.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityStub;
using static StrategyKit;

public static partial class StrategyMapScene
{
    static void BuildMapViews(GameManager gameManager, Transform canvas)
    {
        // One portrait per country, made by the GameManager when a game is loaded.
        LeaderDialoguesContainer portraits = Add<LeaderDialoguesContainer>("Leader portraits", canvas, false);
        LeaderDiplomacyPortraitButton portrait;
        using (Engine.Prefabs()) portrait = Wire(Add<LeaderDiplomacyPortraitButton>("Leader portrait"));
        Wire(portraits);
        Set(portraits, "leaderButtonPrefab", portrait.gameObject);
        portraits.gameObject.SetActive(true);
        Set(gameManager, "leaderDialoguesContainer", portraits);

        // The overlays: the current country's governors and the region bonuses, and the WASD pad.
        ViewFiltersManager filters = Add<ViewFiltersManager>("View filters", canvas, false);
        filters.localizedTurnedOn = Loc("UI", "On");
        filters.localizedTurnedOff = Loc("UI", "Off");
        filters.WASDVirtualInput = Go("WASD", canvas);
        CharacterAssignmentFilter governorIcon;
        RegionBonusFilter bonusIcon;
        using (Engine.Prefabs())
        {
            governorIcon = Wire(Add<CharacterAssignmentFilter>("Governor icon"));
            Set(governorIcon, "characterIconSpriteRenderer", Go("Icon", governorIcon.transform).AddComponent<SpriteRenderer>());
            bonusIcon = Add<RegionBonusFilter>("Bonus icon");
            bonusIcon.gameObject.AddComponent<SpriteRenderer>();
        }
        GameObject overlays = Go("Overlays");
        filters.filterSettings = new List<ViewFiltersManager.FilterSetting>();
        foreach (FilterItem item in new FilterItem[] { governorIcon, bonusIcon })
        {
            filters.filterSettings.Add(new ViewFiltersManager.FilterSetting
            {
                name = item.name, localizedFilterName = Loc("UI", item.name), ItemPrefab = item.gameObject,
                ParentObject = Go(item.name + "s", overlays.transform), statusText = Text(item.name + " status", filters.transform),
                statusTextShadowGameObject = Go(item.name + " status shadow", filters.transform)
            });
            int index = filters.filterSettings.Count - 1;
            Button("Toggle " + item.name, filters.transform, () => filters.ToggleFilter(index));
        }
        Button("Toggle WASD", filters.transform, filters.ToggleWASD);
        filters.gameObject.SetActive(true);

        // The army's red dots. The HUD's army button clears its dot, its click wired to the one-bool
        // overload as in the editor; every Inventory button clears the inventory's (InventoryButton).
        RedDotsManager dots = Add<RedDotsManager>("Red dots", canvas, false);
        Wire(dots);
        dots.gameObject.SetActive(true);
        canvas.Find("Army").GetComponent<Button>().onClick.AddListener(() => dots.SetArmyDot(false));

        // The Teen Uniter grows up among the game's events, checked whenever the main info changes.
        IngameEventsManager events = Object.FindAnyObjectByType<IngameEventsManager>(FindObjectsInactive.Include);
        if (events == null)
        {
            events = Add<IngameEventsManager>("Ingame events");
            Set(events, "ingameEventsParentObject", events.gameObject);
            Set(gameManager, "ingameEventsManager", events);
        }
        TheUniterGrowsUp_IngameEvent growsUp = Add<TheUniterGrowsUp_IngameEvent>("The Uniter grows up", Get<GameObject>(events, "ingameEventsParentObject").transform);
        growsUp.EventId = "core.event.uniter_grows_up";
        StandartWindow grownWindow;
        using (Engine.Prefabs())
        {
            grownWindow = Set(Add<StandartWindow>("The Uniter has grown up"), "destroyOnClose", true);
            Button("Close", grownWindow.transform, grownWindow.CloseRequest);
        }
        Set(growsUp, "eventWindowPrefab", grownWindow);

        // The leader art in each leader's dialog goes to war with the player.
        foreach (LeaderMonoBehaviour leader in Object.FindObjectsByType<LeaderMonoBehaviour>(FindObjectsInactive.Include, FindObjectsSortMode.None))
        {
            AnimationScript art = Get<Image>(leader, "leaderIcon").gameObject.AddComponent<AnimationScript>();
            art.anim = leader.Animator;
            art.leaderMonoBehaviour = leader;
        }
    }

    // The store's teasers of characters to collect, each with its collection status.
    static void AddCollectionTeasers(TheArmyUI armyUI)
    {
        CharacterCollectionTeaser teaser;
        using (Engine.Prefabs())
        {
            teaser = Wire(Add<CharacterCollectionTeaser>("Teaser"), "characterArtRect", "erasWindow");
            Set(teaser, "characterArtRect", Get<Image>(teaser, "characterArt").GetComponent<RectTransform>());
            CharacterStatusView status = Get<CharacterStatusView>(teaser, "characterStatusView");
            foreach (string state in new[] { "collected", "missed", "died" })
            {
                Set(status, state + "LS", Loc("UI", "Character " + state));
                Set(status, state + "HintLS", Loc("UI", "Character " + state + " hint"));
            }
            Set(status, "colorData", new List<DataHolder<CharacterCollectionData, Color, Color>>
            {
                new DataHolder<CharacterCollectionData, Color, Color> { x = CharacterCollectionData.Collected, y = Color.green, z = Color.white },
                new DataHolder<CharacterCollectionData, Color, Color> { x = CharacterCollectionData.Missed, y = Color.yellow, z = Color.black },
                new DataHolder<CharacterCollectionData, Color, Color> { x = CharacterCollectionData.Died, y = Color.gray, z = Color.red },
            });
        }
        Set(armyUI, "characterCollectionTeaserPrefab", teaser);
        Set(armyUI, "characterInfosForCollectionHint", new List<UnitInfo>
        {
            ResourcesManager.Instance.GetUnitInfo(CoreUnitIds.ShadowLeaderCustom),
            ResourcesManager.Instance.GetUnitInfo(CoreUnitIds.Conqueror),
            ResourcesManager.Instance.GetUnitInfo(CoreUnitIds.Explorer),
        });
    }
}
