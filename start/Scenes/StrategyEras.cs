// The strategy map's era parts: heroes who join (by resources, units and bonuses; the
// conqueror's general who defects; a hero waiting in a neutral region), the promo code, the heroes
// gifted on calendar dates, the map's instructions (on demand and once per profile), a banter on a set
// turn, and a hint that a timer hides.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityStub;
using static StrategyKit;
using static StrategyStory;

/// <summary>
/// Sets up the strategy map's eras in two steps. Resources must run first: it adds six hero
/// UnitInfos, all sharing one Strike ability, and keeps the hermit's in a static field. Build then
/// ensures the red dots and events managers, makes the hero-join window prefab and creates five
/// hero events under the events parent. It finishes with the gifted-hero list, the promo code and
/// the instructions, banter and hint.
/// </summary>
public static class StrategyEras
{
    public static readonly GameId WandererId = new GameId("core.character.wanderer");
    public static readonly GameId HermitId = new GameId("core.character.hermit");
    public static readonly GameId MinisterId = new GameId("core.character.minister_of_secrets");
    public static readonly GameId LanternKeeperId = new GameId("core.character.lantern_keeper");
    /// <summary>
    /// MinisterEvent is used both as the minister event's id and as the event the promo code
    /// unlocks.
    /// </summary>
    public const string GeneralEvent = "era1.general", DefectorEvent = "era1.defector", MinisterEvent = "era1.minister";
    public const string PromoCode = "nightshade";
    public const int BanterTurn = 3;
    /// <summary>
    /// The slides prefab is named "Map instructions"; its instantiated copies carry "(Clone)".
    /// </summary>
    public const string Instructions = "Map instructions(Clone)";

    /// <summary>
    /// Set by Resources and read by Build for the hermit event, which gets no UnitInfo if Build
    /// runs first.
    /// </summary>
    static UnitInfo hermit;

    public static void Resources(ResourcesManager resources)
    {
        // One Strike ability is shared by all six heroes; the defector lists it twice.
        Ability strike = MakeAbility("Strike", 3, 0);
        List<UnitInfo> units = Get<List<UnitInfo>>(resources, "unitInfos");
        units.Add(MakeUnitInfo(WandererId, typeof(Unit), E_UnitClassification.Hero, "The Wanderer", 5, 2, 0, strike));
        units.Add(MakeUnitInfo(CoreUnitIds.AccompliceGeneral, typeof(Unit), E_UnitClassification.Hero, "The Accomplice General", 5, 2, 0, strike));
        units.Add(MakeUnitInfo(CoreUnitIds.AccompliceDefector, typeof(Unit_TheAccompliceDefector), E_UnitClassification.Hero, "The Defector", 5, 2, 0, strike, strike));
        // The hermit's UnitInfo is stored as it is added, because RandomRegionHeroEvent takes a
        // UnitInfo rather than an id.
        units.Add(hermit = MakeUnitInfo(HermitId, typeof(Unit), E_UnitClassification.Hero, "The Hermit", 4, 2, 0, strike));
        units.Add(MakeUnitInfo(MinisterId, typeof(Unit), E_UnitClassification.Hero, "The Minister of Secrets", 4, 2, 0, strike));
        units.Add(MakeUnitInfo(LanternKeeperId, typeof(Unit), E_UnitClassification.Hero, "The Lantern Keeper", 4, 2, 0, strike));
    }

    public static void Build(GameManager gameManager, Transform canvas)
    {
        // The red dots and the events' manager are shared with the other parts of the map: made here
        // when no part has made them yet.
        if (Object.FindAnyObjectByType<RedDotsManager>(FindObjectsInactive.Include) == null)
        {
            RedDotsManager dots = Add<RedDotsManager>("Red dots", canvas);
            Set(dots, "armyDot", Go("Army dot", dots.transform));
            Set(dots, "inventoryDot", Go("Inventory dot", dots.transform));
        }
        IngameEventsManager events = Object.FindAnyObjectByType<IngameEventsManager>(FindObjectsInactive.Include);
        if (events == null)
        {
            events = Add<IngameEventsManager>("Ingame events");
            // A new events manager parents the events on its own object and registers with the
            // game manager; an existing one keeps its settings.
            Set(events, "ingameEventsParentObject", events.gameObject);
            Set(gameManager, "ingameEventsManager", events);
        }
        // The eras parent is read back from the manager on both paths, so events go wherever the
        // existing manager keeps them.
        Transform eras = Get<GameObject>(events, "ingameEventsParentObject").transform;
        events.canvas = canvas.gameObject.GetComponent<Canvas>();
        // The canvas's own Canvas component is reused, and added only when missing.
        if (events.canvas == null) events.canvas = canvas.gameObject.AddComponent<Canvas>();
        using (Engine.Prefabs())
        {
            CharacterResourceBasedEventUI window = Add<CharacterResourceBasedEventUI>("Hero joins");
            Set(window.gameObject.AddComponent<StandartWindow>(), "destroyOnClose", true);
            Set(window, "audioSource", window.gameObject.AddComponent<AudioSource>());
            Wire(window);
            // The close button calls CloseRequest on the StandartWindow whose destroyOnClose was
            // set above.
            Button("Close", window.transform, window.GetComponent<StandartWindow>().CloseRequest);
            events.characterEventPrefab = window.gameObject;
        }
        // the wanderer joins the first to make a region without a bonus produce
        ResourseBasedHero_IngameEvent wanderer = Event<ResourseBasedHero_IngameEvent>(eras, "The wanderer joins", "era1.wanderer");
        Set(wanderer, "heroInQuestion", WandererId);
        Set(wanderer, "joiningLine", Loc("Lines", "Your lands are worth walking."));
        // Requires one activated region bonus of E_RegionBonus.None.
        Set(wanderer, "neededActivatedRegionBonuses", new List<enum_quantity<E_RegionBonus>> { new enum_quantity<E_RegionBonus> { resourceToChange = E_RegionBonus.None, changesQuantity = 1 } });
        // the general serves the conqueror once he has 30 victory points; the minister comes by the promo code only
        ResourseBasedHero_IngameEvent general = Event<ResourseBasedHero_IngameEvent>(eras, "The general serves", GeneralEvent);
        Set(general, "heroInQuestion", CoreUnitIds.AccompliceGeneral);
        Set(general, "joiningLine", Loc("Lines", "I serve the strongest."));
        // The general needs one Conqueror unit and 30 victory points.
        Set(general, "neededUnits", new List<GameIdQuantity> { new GameIdQuantity { id = CoreUnitIds.Conqueror, quantity = 1 } });
        Set(general, "neededResources", new List<enum_quantity<E_Resource>> { Quantity(E_Resource.VictoryPoints, 30) });
        ResourseBasedHero_IngameEvent minister = Event<ResourseBasedHero_IngameEvent>(eras, "The minister of secrets", MinisterEvent);
        Set(minister, "heroInQuestion", MinisterId);
        Set(minister, "joiningLine", Loc("Lines", "Secrets are my coin."));
        Set(minister, "neededResources", new List<enum_quantity<E_Resource>> { Quantity(E_Resource.VictoryPoints, 100000) });
        TheDefector_IngameEvent defector = Event<TheDefector_IngameEvent>(eras, "The defector", DefectorEvent);
        // The defector's line is set through its JoiningLine property rather than by reflection.
        defector.JoiningLine = Loc("Lines", "The tribe fights too many wars.");
        RandomRegionHeroEvent hermitEvent = Event<RandomRegionHeroEvent>(eras, "The hermit", "era1.hermit");
        Set(hermitEvent, "heroInQuestion", hermit);
        Set(hermitEvent, "joiningLine", Loc("Lines", "You found my hut."));
        // The hermit's preview on the map is always shown, and its marker prefab is built in a
        // prefab scope below.
        Set(hermitEvent, "previewVisibilityMode", RandomRegionHeroEventPreviewVisibility.AlwaysShow);
        using (Engine.Prefabs())
        {
            CharacterAssignmentFilter marker = Add<CharacterAssignmentFilter>("Hero marker");
            Wire(marker);
            Set(hermitEvent, "characterMapPrefab", marker.gameObject);
        }

        LimitedTimeBonusesManager gifts = Add<LimitedTimeBonusesManager>("Gifted heroes");
        // One gift setting with two dates. Its UnitInfo is looked up through
        // ResourcesManager.Instance by LanternKeeperId, which Resources added earlier.
        Set(gifts, "listOfHeroes", new List<LimitedTimeHeroSetting>
        {
            new LimitedTimeHeroSetting { dates = new List<Vector3Int> { new Vector3Int(31, 10, 2026), new Vector3Int(31, 10, 2027) }, unitInfoToGift = ResourcesManager.Instance.GetUnitInfo(LanternKeeperId), dateMessage = Loc("UI", "The Lantern Keeper visits on the night of lanterns.") },
        });
        // The game manager is given the gifts manager directly.
        Set(gameManager, "limitedTimeBonusesManager", gifts);

        BuildCodeRedemption(canvas);
        BuildInstructions(gameManager, canvas);
    }

    /// <summary>
    /// Creates an event of type T under the events parent, runs Wire on it, and sets its EventId.
    /// </summary>
    static T Event<T>(Transform events, string name, string id) where T : IngameEvent
    {
        T e = Wire(Add<T>(name, events));
        e.EventId = id;
        return e;
    }

    /// <summary>
    /// The code panel is made with false, so it stays hidden until the "Open promo code" button
    /// activates it.
    /// </summary>
    static void BuildCodeRedemption(Transform canvas)
    {
        CodeRedemptionManager codes = Add<CodeRedemptionManager>("Promo code", canvas, false);
        Wire(codes);
        // All three error screens start hidden.
        foreach (string screen in new[] { "runAGameErrorScreen", "invalidCodeErrorScreen", "redeemedCodeErrorScreen" }) Get<GameObject>(codes, screen).SetActive(false);
        Set(codes, "TheMinisterOfSecretsRedeemCode", PromoCode);
        Set(codes, "TheMinisterOfSecretsEventId", MinisterEvent);
        Button("Redeem", codes.transform, codes.Redeem);
        Button("Open promo code", canvas, () => codes.gameObject.SetActive(true));
    }

    // The map's instructions: slides shown by the help button and, once per profile, when a region
    // panel first opens; a banter between the leader and his wolf on a set turn; a hint a timer hides.
    static void BuildInstructions(GameManager gameManager, Transform canvas)
    {
        StorySequencePlayer slides;
        using (Engine.Prefabs())
        {
            slides = Add<StorySequencePlayer>("Map instructions");
            slides.gameObject.AddComponent<StandartWindow>();
            slides.storyfinishedPlaying = new UnityEngine.Events.UnityEvent();
            GameObject root = Go("Slides", slides.transform);
            Set(slides, "sequenceRoot", root);
            Set(slides, "counterText", Text("Counter", slides.transform));
            Text("Text", Add<StoryPlayer>("Regions", root.transform, false).transform).text = "Click a region of yours to build and to place your characters.";
            Text("Text", Add<StoryPlayer>("Turns", root.transform, false).transform).text = "End the turn when you are done.";
            Button("Next", slides.transform, slides.Next);
            Button("Previous", slides.transform, slides.Previous);
        }
        // The help button shows the slides on demand, with autoActivate off.
        IngameInstructionShower help = Add<IngameInstructionShower>("Help", canvas);
        Set(help, "autoActivate", false);
        Set(help, "instructionType", E_IngameInstruction.mapFirstMessage);
        Set(help, "instructionPrefab", slides.gameObject);
        Button("Help", help.transform, help.TryShow);
        // A second shower on the district panel, with the same instruction type and prefab but
        // autoActivate left unset.
        IngameInstructionShower once = gameManager.districtUI.gameObject.AddComponent<IngameInstructionShower>();
        Set(once, "instructionType", E_IngameInstruction.mapFirstMessage);
        Set(once, "instructionPrefab", slides.gameObject);

        // A two-line banter asset: the leader speaks first, then the wolf.
        Banter banter = ScriptableObject.CreateInstance<Banter>();
        banter.Banters = new List<Banter.BanterItem>
        {
            new Banter.BanterItem { character = CoreUnitIds.ShadowLeaderCustom, subtitle = Loc("Lines", "The borders are quiet tonight.") },
            new Banter.BanterItem { character = CoreUnitIds.Wolf, subtitle = Loc("Lines", "Grrr.") },
        };
        BanterPlayer banterPlayer = Add<BanterPlayer>("Banter", canvas, false);
        // Random banter is switched off, so the player is given this banter.
        Set(banterPlayer, "playRandomBanter", false);
        Set(banterPlayer, "banter", banter);
        banterPlayer.banterFinished = new UnityEngine.Events.UnityEvent();
        banterPlayer.gameObject.SetActive(true);
        // On turn BanterTurn, 3, the checker's event calls banterPlayer.Activate.
        SpecificTurnChecker checker = Add<SpecificTurnChecker>("Banter turn", canvas, false);
        Set(checker, "gameManager", gameManager);
        Set(checker, "turnToCheck", BanterTurn);
        UnityEngine.Events.UnityEvent onTurn = new UnityEngine.Events.UnityEvent();
        onTurn.AddListener(banterPlayer.Activate);
        Set(checker, "onTurnActions", onTurn);
        checker.gameObject.SetActive(true);

        // The hint is created with false and its timer set to 5; when the timer elapses, its event
        // deactivates the hint's game object.
        Timer hint = Add<Timer>("Hint", canvas, false);
        Text("Text", hint.transform).text = "Click a region of yours to see it.";
        hint.timer = 5;
        UnityEngine.Events.UnityEvent elapsed = new UnityEngine.Events.UnityEvent();
        elapsed.AddListener(() => hint.gameObject.SetActive(false));
        Set(hint, "eventOnElapsed", elapsed);
        hint.gameObject.SetActive(true);
    }
}
