/*
 * Runs one battle between an attacking and a defending country over a district. InitializeAndStart
 * settles a battle between two AI leaders at once with a weighted random pick. When a player is
 * involved it opens the battle UI instead, and the battle moves through these steps: the preview
 * screen, unit placement for the left team and then the right, and the turn loop in NextTurn. Each
 * turn is driven by the two-click protocol in AbilityClicked, and a winning BattleReport then
 * leads through BattleEndedWithPlayer and ApplyConsequences to Close. Turn state lives in
 * currentTurnTeam, selectedAbilityIndex, selectedTarget and inputBlocker, and delays are run
 * through Invoke by method name, so renaming NextTurn, AutoTurnConfirm or MakeAiLeaderToMakeATurn
 * would silently stop those calls.
 */
using DG.Tweening;
using System;
using System.Collections.Generic;
using TMPro;
using Unity.Services.Analytics;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Random = UnityEngine.Random;

#nullable enable
/// <summary>
/// As an IWindow it registers with InputManager when opened, and it refuses close requests while a
/// battle runs.
/// </summary>
public class BattleManager : MonoBehaviour, IWindow
{
    /// <summary>
    /// Active while an ability resolves, while an AI acts or while a skipped turn waits.
    /// SkipCurrentTurn also reads it as a lock, so a player cannot skip while it is on.
    /// </summary>
    [SerializeField] private GameObject inputBlocker;

    [SerializeField] private int maxActionPoints = 5;
    [SerializeField] private int startingActionPoints = 3;
    public GameObject unitOnBattleboardPrefab;
    [SerializeField] private GameObject battlePreviewScreen;
    [SerializeField] private GameObject battleScreen;
    [SerializeField] private BattleOverScreen battleOverScreen;
    [SerializeField] private DeathScreen deathScreenScreen;


    /// <summary>
    /// Wait before the next step whenever a voice line plays. It replaces 0.7 seconds after an
    /// applied ability and 0.6 seconds before an AI turn.
    /// </summary>
    [SerializeField] private float delayAfterTurn = 2;
    /// <summary>
    /// Delay before NextTurn for every skipped turn, whether the unit was frozen or had no usable
    /// ability.
    /// </summary>
    [SerializeField] private float delayAfterFreezed = 0.8f;
    /// <summary>
    /// Pause between highlighting an automatically chosen target and applying the ability, so the
    /// choice is visible.
    /// </summary>
    [SerializeField] private float delayAfterAutoTargetSelection = 0.3f;


    [SerializeField] private GameObject playersTurnBigHint;
    [SerializeField] private GameObject aisTurnBigHint;

    [SerializeField] private AudioSource sharedAudioSource;
    [SerializeField] private List<AudioClip> hitAudioClips;

    [SerializeField] private Color activeActionPointsColor;
    [SerializeField] private Color inactiveActionPointsColor;

    /// <summary>
    /// Set when a start banter begins and cleared by the banter's finished event. While it is true,
    /// GetVoiceLineAllowness keeps unit voice lines silent so they do not talk over the banter.
    /// </summary>
    private bool banterIsPlaying = false;
    /// <summary>
    /// The instruction prefabs are used only while the profile has not recorded the firstBattle
    /// instruction as shown.
    /// </summary>
    [SerializeField] private StorySequencePlayer? firstAttackInstructionPrefab;
    [SerializeField] private StorySequencePlayer? firstDefenceInstructionPrefab;
    [SerializeField] private StorySequencePlayer? firstPreparationPhaseInstructionPrefab;
    [SerializeField] private StorySequencePlayer? firstBattlePhaseInstructionPrefab;
    [SerializeField] private BanterPlayer? banterPlayerPrefab;

    /// <summary>
    /// InitializeAndStart always builds leftTeam from the attacker and rightTeam from the defender.
    /// </summary>
    public Team leftTeam;
    public Team rightTeam;

    /// <summary>
    /// During placement this is the team that is placing units. During the fight it is the team
    /// whose unit acts.
    /// </summary>
    [HideInInspector] public Team currentTurnTeam;
    public DistrictInfo regionAtStake;

    /// <summary>
    /// Static, so PlayerChoosedToStartBattle removes all listeners before adding AbilityClicked;
    /// otherwise each new battle would add another handler.
    /// </summary>
    public static UnityEventInt abilitySelected = new UnityEventInt();

    #region Достоинства перса
    /// <summary>
    /// Set by NewTargetAccepted, AutoTurn or the property, and cleared at the start of every turn
    /// and on every reset.
    /// </summary>
    [NonSerialized] private UnitOnBattleboard selectedTarget;
    #endregion

    #region Публичные пропертиз
    public int SelectedAbilityIndex
    {
        get => selectedAbilityIndex;
    }

    public UnitOnBattleboard? SelectedTarget
    {
        get => selectedTarget;
        set => selectedTarget = value;
    }

    public int MaxActionPoints => maxActionPoints;
    public int StartingActionPoints => startingActionPoints;

    public Color ActiveActionPointsColor => activeActionPointsColor;
    public Color InactiveActionPointsColor => inactiveActionPointsColor;
    #endregion

    /// <summary>
    /// -1 means no ability is selected. AbilityClicked reads it to tell a first click from a repeat
    /// click.
    /// </summary>
    private int selectedAbilityIndex = -1;
    private void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    /// <summary>
    /// Collects every start banter whose team-one characters all stand on one side and whose
    /// team-two characters all stand on the opposite side, then plays all matches through one
    /// BanterPlayer.
    /// </summary>
    private void TryPlayStartBanter()
    {
        //шанс того, что стартовый бантер по заданным критериям вообще будет
        if (!Leader.MakeProbabilityWeightedDecision(100))
        {
            return;
        }

        Debug.Log("Хотим проиграть стартовый бантер...");

        List<Banter> suitableBanters = new List<Banter>();
        //ищем стартовый бантер, которой подходит нашему сражению.
        //Как, стартовый бантер может быть для игрока, стартовый бантер может быть для врага. если бантер найден, то его нужно проиграть.
        for (int i = 0; i < ResourcesManager.Instance.StartBanters.Count; i++)
        {
            Debug.Log(string.Format("Смотрим бантер {0}", ResourcesManager.Instance.StartBanters[i]));
            // Team one is looked for on the left side first and, failing that, on the right side.
            var attemtedTeam = leftTeam;

            if (!FindCharactersOnTeam(attemtedTeam, ResourcesManager.Instance.StartBanters[i].BantingCharactersOnTeamOne))
            {
                Debug.Log("Персонажи не найдены на поле боя у стороны " + attemtedTeam.country.CountryName);
                attemtedTeam = attemtedTeam.enemyTeam;
                if (!FindCharactersOnTeam(attemtedTeam, ResourcesManager.Instance.StartBanters[i].BantingCharactersOnTeamOne))
                {
                    Debug.Log("Персонажи не найдены И на поле боя у стороны " + attemtedTeam.country.CountryName);
                    continue;
                }
            }
            Debug.Log("! Персонажи БЫЛИ найдены на поле боя у стороны " + attemtedTeam.country.CountryName);

            // Team two must stand on the side opposite to wherever team one matched.
            attemtedTeam = attemtedTeam.enemyTeam;
            if (!FindCharactersOnTeam(attemtedTeam, ResourcesManager.Instance.StartBanters[i].BantingCharactersOnTeamTwo))
            {
                Debug.Log("Но персонажи НЕ БЫЛИ теперь найдены на поле боя у вражеской стороны " + attemtedTeam.country.CountryName);
                continue;
            }

            suitableBanters.Add(ResourcesManager.Instance.StartBanters[i]);
        }
        if (suitableBanters.Count == 0)
        {
            Debug.Log("Но не нашли подходящие стартовые бантеры.");
            return;
        }

        // A player is created only when at least one banter matched.
        var banterPlayer = Instantiate(banterPlayerPrefab);

        banterPlayer.banters = suitableBanters;
        banterIsPlaying = true;
        banterPlayer.banterFinished.AddListener(() => banterIsPlaying = false);
        banterPlayer.Activate();
    }
    /// <summary>
    /// Creates a battleboard unit under the given place mid-battle, initializes it with the spawn
    /// flag set, places it, and plays its spawn line through the new unit's own audio source.
    /// </summary>
    public void SpawnDuringBattle(Team team, Unit unit, UnitBattlePlace unitBattlePlace)
    {
        var prefab = Instantiate(unitOnBattleboardPrefab, unitBattlePlace.transform);
        var unitOnBattleboard = prefab.GetComponent<UnitOnBattleboard>();
        unitOnBattleboard.Initialize(unit, team, this, true);
        unitOnBattleboard.PlaceUnitRequest(unitBattlePlace, true);
        unit.GetUnitInfo().PlayInBattleSpawnAudioLine(unitOnBattleboard.AudioSource);

    }
    /// <summary>
    /// For each required id, scans the team's placement points for a unit with that DefinitionId
    /// and counts at most one hit per id. It stops as soon as the count falls behind. Example: for
    /// ids [A, B], finding A gives 1 == 0+1, but missing B leaves 1 != 2, so it returns false. An
    /// empty list skips the loop and returns true. A repeated id can match the same unit twice.
    /// </summary>
    private bool FindCharactersOnTeam(Team teamToSearch, List<GameId> charactersToSearch)
    {
        int foundCharactersIn = 0;
        for (int characterIndex = 0; characterIndex < charactersToSearch.Count; characterIndex++)
        {
            for (int i = 0; i < teamToSearch.placementPoints.Count; i++)
            {
                if (teamToSearch.placementPoints[i].unitOnBattleboard != null
                    && teamToSearch.placementPoints[i].unitOnBattleboard.unit.DefinitionId == charactersToSearch[characterIndex])
                {
                    Debug.Log(string.Format("Персонаж {0} найден на поле боя у стороны {1}", charactersToSearch[characterIndex], teamToSearch.country.CountryName));
                    foundCharactersIn++;
                    break;
                }
            }
            //Если мы шли по списку ОБЯЗАТЕЛЬНЫХ персонажей и нашли, если найдены не все, то
            if (charactersToSearch.Count != 0 && foundCharactersIn != (characterIndex + 1))
            {
                Debug.Log("Пока поиски неудачны...");
                return false;
            }
        }
        return foundCharactersIn == charactersToSearch.Count;
    }

    public void InitializeAndStart(Country attackingCountry, Country defendingCountry, DistrictInfo regionAtStake)
    {
        this.regionAtStake = regionAtStake;
        // Static reference, so Unit code reaches this battle without one being passed in.
        Unit.BattleManager = this;

        banterIsPlaying = false;
        // With no player involved, no UI opens and the battle is decided by chance alone.
        if (!attackingCountry.Leader.IsPlayer && !defendingCountry.Leader.IsPlayer)
        {
            Debug.Log("Бой между двумя ИИ-Лидерами.");
            BattleReport.playerInvolved = false;
            leftTeam.Initialize(attackingCountry, this, false);
            rightTeam.Initialize(defendingCountry, this, false);

            leftTeam.enemyTeam = rightTeam;
            rightTeam.enemyTeam = leftTeam;
            BattleReport trench;

            //Если защитника от атакующего отделяет только одна тренчи, то ему добавляется немного шансов перетянуть одеяло на свою сторону
            bool percent;
            // When the defender owns exactly one district the right (defending) team always wins.
            // Otherwise a decision weighted with 40 chooses whether the left (attacking) team
            // wins.
            if (defendingCountry.DistrictsIds.Count == 1)
            {
                percent = false;
            }
            else
            {
                percent = Leader.MakeProbabilityWeightedDecision(40);
            }

            if (percent)
            {
                //Победил левый (а он атакующий)
                trench = new BattleReport(this, leftTeam, false);
            }
            else
            {
                trench = new BattleReport(this, rightTeam, false);
            }
            UnityEngine.Debug.LogWarning("Бой окончен! ИИ-Победитель: " + trench.winner.country.CountryName);
            // playerInvolved is false here, so ApplyConsequences ends with Close, and the method
            // returns before any UI setup.
            ApplyConsequences(trench);
            return;
        }


        // Open registers the window and locks camera input before the teams and preview are
        // prepared.
        Open();
        // Static flag read later by ApplyConsequences and Close to decide whether screens and the
        // camera need restoring.
        BattleReport.playerInvolved = true;
        GameManager.Instance.IsInBattleMode = true; //preview screen and huge camera zoom in

        // Only the player's country gets the player flag, which later selects between the UI
        // placement path and the AI path.
        leftTeam.Initialize(attackingCountry, this, attackingCountry.Leader.IsPlayer);
        rightTeam.Initialize(defendingCountry, this, defendingCountry.Leader.IsPlayer);

        leftTeam.enemyTeam = rightTeam;
        rightTeam.enemyTeam = leftTeam;

        battlePreviewScreen.GetComponent<BattleStartingScreen>().Initialize(this);
        LeaderMonoBehaviour.GameManager.CameraController.MoveCameraToAnObject(regionAtStake.districtFunc.gameObject, 0);

        // Which first-battle instruction appears depends on whether the player is the attacker or
        // the defender.
        if (!MainMenuManager.currentProfile.shownIngameInstructions.Contains(E_IngameInstruction.firstBattle))
        {
            if (attackingCountry.Leader.IsPlayer)
            {
                Instantiate(firstAttackInstructionPrefab).GetComponent<StorySequencePlayer>().StartSequence();
            }
            else
            {
                Instantiate(firstDefenceInstructionPrefab).GetComponent<StorySequencePlayer>().StartSequence();
            }
        }
        MusicManager.Instance.RequestMusic(MusicManager.Instance.battleMusic);
    }
    

    /// <summary>
    /// A frozen unit loses the turn. Otherwise the chosen ability and target are stored and shown,
    /// and after the delay AutoTurnConfirm calls AbilityClicked with the same index. Because
    /// selectedAbilityIndex already matches and a target is set, that call takes the apply branch.
    /// </summary>
    public void AutoTurn(int abilityIndex, UnitOnBattleboard target)
    {
        if (GetCurrentUnit().IsFreezed)
        {
            SkipFreezedTurn();
            return;
        }
        selectedAbilityIndex = abilityIndex;
        selectedTarget = target;
        selectedTarget.PortraitSetter.ShowTargetSelection(true);
        Invoke("AutoTurnConfirm", delayAfterAutoTargetSelection);
    }
    private void AutoTurnConfirm()
    {
        AbilityClicked(selectedAbilityIndex);
    }
    /// <summary>
    /// Clears any partial selection so the unit's own AutoTurn starts from an empty state.
    /// </summary>
    public void AutoTurnDebugButton()
    {
        selectedAbilityIndex = -1;
        selectedTarget = null;
        GetCurrentUnit().unit.AutoTurn();
    }

    /// <summary>
    /// Random.Range with int bounds excludes the upper bound, so with 3 clips it picks index 0, 1
    /// or 2. The volume is read from the profile on every hit, so a settings change applies at
    /// once.
    /// </summary>
    public void PlayRandomHitSound()
    {
        if (hitAudioClips.Count > 0)
        {
            sharedAudioSource.clip = hitAudioClips[Random.Range(0, hitAudioClips.Count)];
            sharedAudioSource.volume = MainMenuManager.currentProfile.settings.audioSettings.soundsVolume;
            sharedAudioSource.Play();
        }
    }

    /// <summary>
    /// The ready button is usable only while the current team has at least one living friendly
    /// unit.
    /// </summary>
    public void CheckReadyButton()
    {
        if (currentTurnTeam.GetAllAliveFriendlies().Count > 0)
            {
                currentTurnTeam.readyButton.interactable = true;
        }
        else
        {
            currentTurnTeam.readyButton.interactable = false;
        }
    }
    /// <summary>
    /// Works as a two-click protocol. On a first click (index -1) it marks possible targets and
    /// accepts a sole target automatically. A second click on the same ability applies it if a
    /// target is set. A click on a different ability resets and recurses; the reset sets the index
    /// to -1, so the recursion takes the first-click branch and goes only one level deep.
    /// </summary>
    public void AbilityClicked(int abilityIndex)
    {
        if (selectedAbilityIndex == -1)
        {
            Debug.Log("Первое нажатие на панеле способностей.");

            selectedAbilityIndex = abilityIndex;
            currentTurnTeam.selectedUnitUI.HighlightSelectedAbility(abilityIndex);

            var targets = GetCurrentUnit().unit.GetPossibleTargets(abilityIndex);

            foreach (var item in targets)
            {
                item.PortraitSetter.ShowPossibleTargetSelection(true);
                item.PossibelTarget = true;
                // With exactly one target the loop runs once, so that target is accepted without
                // the player picking it.
                if (targets.Count == 1)
                {
                    // NewTargetAccepted clears every target highlight, so the chosen target is
                    // highlighted only after it returns.
                    NewTargetAccepted(item);
                    item.PortraitSetter.ShowTargetSelection(true);
                    item.PortraitSetter.ShowPossibleTargetSelection(false);
                }
            }
            return;
        }
        if (selectedAbilityIndex == abilityIndex)
        {
            Debug.Log("Повторное нажатие на панеле способностей и та же способность.");
            if (selectedTarget != null)
            {
                Debug.Log("Цель была выбрана, применяем способность.");
                // The ability takes effect before any voice line or UI clean-up. NextTurn then
                // follows after the wait.
                GetCurrentUnit().unit.ApplyAbility(abilityIndex, selectedTarget);
                // Example: with no voice line the next turn comes after 0.7 seconds; with one it
                // waits delayAfterTurn, 2 seconds by default.
                float timeToWait = 0.7f;
                if (GetVoiceLineAllowness())
                {
                    GetCurrentUnit().unit.GetUnitInfo().Abilities[selectedAbilityIndex].PlayAbilityAudioLine(GetCurrentUnit().AudioSource, GetCurrentUnit().unit.GetUnitInfo());
                    timeToWait = delayAfterTurn;
                }
                // Blocks input until NextTurn, which lifts the blocker again only on a player's
                // turn.
                inputBlocker.SetActive(true);
                foreach (var item in GetAllUnits())
                {
                    item.PortraitSetter.ShowPossibleTargetSelection(false);
                    item.PortraitSetter.ShowTargetSelection(false);
                    item.PortraitSetter.ShowYourTurn(false, false);
                }
                Invoke("NextTurn", timeToWait);
                return;
            }
            else
            {
                Debug.Log("Цель не была выбрана. Продолжаем ждать.");
                return;
            }
        }
        else
        {
            Debug.Log("Повторное нажатие на панеле способностей, но выбрана другая способность. Сбрасываемся.");
            selectedAbilityIndex = -1;
            selectedTarget = null;

            foreach (var item in GetAllUnits())
            {
                item.PortraitSetter.ShowPossibleTargetSelection(false);
                item.PortraitSetter.ShowTargetSelection(false);
                item.PossibelTarget = false;
            }
            AbilityClicked(abilityIndex);
        }
    }

    /// <summary>
    /// Resets target highlights on all units, keeps the possible-target marks on units flagged as
    /// possible targets, and stores the new target. Callers highlight the chosen unit afterwards.
    /// </summary>
    public void NewTargetAccepted(UnitOnBattleboard target)
    {
        foreach (var item in GetAllUnits())
        {
            if (item.PossibelTarget)
            {
                item.PortraitSetter.ShowPossibleTargetSelection(true);
            }
            item.PortraitSetter.ShowTargetSelection(false);
        }
        selectedTarget = target;

        Team attackedTeam = target.team;
    }
    /// <summary>
    /// Moves from the preview to the placement phase. It hides the selection UI and action-point
    /// texts and binds the static ability event, then starts placement with the left (attacking)
    /// team.
    /// </summary>
    public void PlayerChoosedToStartBattle()
    {
        inputBlocker.SetActive(false);
        battleScreen.SetActive(false);
        battlePreviewScreen.SetActive(false);
        abilitySelected.RemoveAllListeners();
        abilitySelected.AddListener(AbilityClicked);
        leftTeam.selectedUnitUI.Deinitialize();
        rightTeam.selectedUnitUI.Deinitialize();
        // The action-point texts stay hidden during placement and return in
        // CurrentTeamReadyConfirmed once both sides are ready.
        leftTeam.currentActionPointsText.gameObject.SetActive(false);
        rightTeam.currentActionPointsText.gameObject.SetActive(false);
        selectedTarget = null;
        battleScreen.SetActive(true);
        battlePreviewScreen.SetActive(false);
        aisTurnBigHint.SetActive(false);
        playersTurnBigHint.SetActive(false);
        currentTurnTeam = leftTeam;
        LetTeamToChooseUnit();


        if (!MainMenuManager.currentProfile.shownIngameInstructions.Contains(E_IngameInstruction.firstBattle))
        {
            Instantiate(firstPreparationPhaseInstructionPrefab).GetComponent<StorySequencePlayer>().StartSequence();
        }
    }

    /// <summary>
    /// Asks for confirmation. On yes, the side that is not the player's is reported as the winner
    /// with the third argument true, and the battle ends through the normal end path. On no,
    /// nothing changes.
    /// </summary>
    public void PlayerChoosedToRetreat()
    {
        ConfirmBox confirmBox = Instantiate(ResourcesManager.Instance.ConfirmBoxPrefab);
        confirmBox.OverrideTexts(ResourcesManager.Instance.GetLocilizedString
            ("UI", "Leave Region hint"), ResourcesManager.Instance.GetLocilizedString("UI", "Leave Region") + "?");
        confirmBox.answerRecieved.AddListener(isConfirmed =>
        {
            if (isConfirmed)
            {
                Team oppositeTeam;
                if (leftTeam.isPlayer)
                {
                    oppositeTeam = rightTeam;
                }
                else
                {
                    oppositeTeam = leftTeam;
                }

                BattleReport trench = new BattleReport(this, oppositeTeam, true);
                BattleEndedWithPlayer(trench);
                return;
            }
        });

    }

    public void AutoUnitPlacement()
    {
        currentTurnTeam.country.Leader.PlaceUnitsOnBattleboard(currentTurnTeam);
    }

    /// <summary>
    /// Clears any pending placement and cancels every unit already placed, then lets the leader
    /// place the whole team again and tells the army UI it changed.
    /// </summary>
    public void AutoPlayerUnitPlacement()
    {
        UnitBattlePlace.ExpectedUnitPlacement = null;
        foreach (var item in currentTurnTeam.placementPoints)
        {
            if (item.unitOnBattleboard != null)
            {
                item.unitOnBattleboard.PlaceUnitCancelRequest();
            }
        }
        currentTurnTeam.country.Leader.PlaceUnitsOnBattleboard(currentTurnTeam);
        TheArmyUI.armyChanged?.Invoke();
    }
    /// <summary>
    /// A player team gets its army UI while the enemy's UI is hidden. An AI team may improve its
    /// army, places automatically and reports ready at once, so the chain carries straight on to
    /// the next team or to the fight.
    /// </summary>
    public void LetTeamToChooseUnit()
    {
        if (currentTurnTeam.isPlayer)
        {
            currentTurnTeam.armyUIParent.SetActive(true);
            currentTurnTeam.enemyTeam.armyUIParent.SetActive(false);
            currentTurnTeam.armyUI.Initialize(currentTurnTeam.country, this, null);
        }
        else
        {
            currentTurnTeam.country.Leader.ConsiderToImproveArmyBeforeFight();
            AutoUnitPlacement();
            currentTurnTeam.armyUIParent.SetActive(false);
            CurrentTeamReady();
        }
    }

    /// <summary>
    /// On the player's first battle, confirmation waits until the instruction sequence finishes,
    /// through its finished event. In every other case it is confirmed at once.
    /// </summary>
    public void CurrentTeamReady()
    {
        if (currentTurnTeam.isPlayer)
        {
            if (!MainMenuManager.currentProfile.shownIngameInstructions.Contains(E_IngameInstruction.firstBattle))
            {
                StorySequencePlayer instruction = Instantiate(firstBattlePhaseInstructionPrefab);
                instruction.storyfinishedPlaying.AddListener(CurrentTeamReadyConfirmed);
                instruction.GetComponent<StorySequencePlayer>().StartSequence();
                return;
            }
            CurrentTeamReadyConfirmed();
        }
        else
        {
            CurrentTeamReadyConfirmed();
        }
    }

    /// <summary>
    /// Hides the current team's placement points. After the left team it hands placement to the
    /// right team. After the right team it shows every point again, switches units to
    /// FightSelection and starts the fight.
    /// </summary>
    public void CurrentTeamReadyConfirmed()
    {
        currentTurnTeam.armyUIParent.SetActive(false);
        foreach (var item in currentTurnTeam.placementPoints)
        {
            UnitBattlePlace.ExpectedUnitPlacement = null;
            item.gameObject.SetActive(false);
        }

        if (currentTurnTeam == leftTeam)
        {
            currentTurnTeam = rightTeam;
            LetTeamToChooseUnit();
        }
        else
        {
            foreach (var item in leftTeam.placementPoints)
            {
                item.gameObject.SetActive(true);
                item.unitOnBattleboard?.SetMode(E_PlaceUnitMode.FightSelection);
            }
            foreach (var item in rightTeam.placementPoints)
            {
                item.gameObject.SetActive(true);
                item.unitOnBattleboard?.SetMode(E_PlaceUnitMode.FightSelection);
            }
            leftTeam.currentActionPointsText.gameObject.SetActive(true);
            rightTeam.currentActionPointsText.gameObject.SetActive(true);

            leftTeam.SetUpAutoTurnButton();
            rightTeam.SetUpAutoTurnButton();

            // The banter starts before NextTurn so banterIsPlaying is already set when the first
            // turn checks for voice lines.
            TryPlayStartBanter();
            // currentTurnTeam is still rightTeam here, and NextTurn flips it first, so the left
            // (attacking) team takes the first turn.
            NextTurn();
        }
    }
    /// <summary>
    /// Closes the previous turn by clearing selection and buttons and refreshing action-point
    /// texts. A report with a non-null winner ends the battle; otherwise play passes to the other
    /// team's next unit.
    /// </summary>
    public void NextTurn()
    {
        UnitOnBattleboard.nextTurnUnitEvent?.Invoke();
        leftTeam.selectedUnitUI.Deinitialize();
        rightTeam.selectedUnitUI.Deinitialize();
        leftTeam.UpdateCurrentActionPointsText();
        rightTeam.UpdateCurrentActionPointsText();
        selectedAbilityIndex = -1;
        selectedTarget = null;
        leftTeam.SetActionButtonsActive(false);
        rightTeam.SetActionButtonsActive(false);
        var trench = new BattleReport(this);



        if (trench.winner != null)
        {
            Debug.LogWarning("Бой окончен! Победитель: " + trench.winner.country.CountryName);
            BattleEndedWithPlayer(trench);
            return;
        }

        if (currentTurnTeam == leftTeam)
        {
            currentTurnTeam = rightTeam;
        }
        else
        {
            currentTurnTeam = leftTeam;
        }
        // Moves the current team's unit index forward and wraps after 5, skipping empty slots.
        // Example: from index 4, with slot 5 empty and slot 0 filled, it goes 5 and then 0. The
        // loop ends only on a filled slot, so the team needs at least one placed unit.
        do
        {
            currentTurnTeam.currentUnitIndex++;
            if (currentTurnTeam.currentUnitIndex >= 6)
            {
                currentTurnTeam.currentUnitIndex = 0;
            }
        }
        while (GetCurrentUnit() == null);
        GetCurrentUnit().PortraitSetter.ShowYourTurn(true, currentTurnTeam.isPlayer);
        currentTurnTeam.selectedUnitUI.Initialize(GetCurrentUnit());

        float timeToWait = 0.6f;
        if (GetVoiceLineAllowness())
        {
            GetCurrentUnit().unit.GetUnitInfo().PlayUniversalAudioLine(GetCurrentUnit().AudioSource);
            timeToWait = delayAfterTurn;
        }

        if (currentTurnTeam.isPlayer)
        {
            // A frozen player unit gives up its turn before the blocker is lifted, so the player
            // cannot act with it.
            if (GetCurrentUnit().IsFreezed)
            {
                SkipFreezedTurn();
                return;
            }
            inputBlocker.gameObject.SetActive(false);
            // The index was reset to -1 above, so this counts as a first click and preselects
            // ability 0 with its targets.
            AbilityClicked(0);
            aisTurnBigHint.SetActive(false);
            playersTurnBigHint.SetActive(true);
            currentTurnTeam.SetActionButtonsActive(true);
        }
        else
        {
            aisTurnBigHint.SetActive(true);
            playersTurnBigHint.SetActive(false);
            inputBlocker.gameObject.SetActive(true);
            // An AI turn starts only after the wait, and the blocker stays on throughout it.
            Invoke("MakeAiLeaderToMakeATurn", timeToWait);
        }
    }

    /// <summary>
    /// An AI unit with no ability that is both available and has a target skips its turn instead of
    /// calling AutoTurn.
    /// </summary>
    private void MakeAiLeaderToMakeATurn()
    {
        if (!CurrentUnitHasUsableAbility())
        {
            SkipCurrentTurnInternal();
            return;
        }
        GetCurrentUnit().unit.AutoTurn();
    }

    /// <summary>
    /// Ignored while input is blocked, so a skip cannot land during a resolving action or an AI
    /// turn.
    /// </summary>
    public void SkipCurrentTurn()
    {
        if (inputBlocker.activeSelf)
        {
            return;
        }
        SkipCurrentTurnInternal();
    }

    /// <summary>
    /// Blocks input, clears selection and highlights, then waits delayAfterFreezed before the next
    /// turn.
    /// </summary>
    private void SkipCurrentTurnInternal()
    {
        inputBlocker.gameObject.SetActive(true);
        currentTurnTeam.SetActionButtonsActive(false);
        ClearTurnSelection();
        Invoke("NextTurn", delayAfterFreezed);
    }

    /// <summary>
    /// Clears the freeze before the turn passes, so a freeze costs the unit one of its turns.
    /// </summary>
    public void SkipFreezedTurn()
    {
        GetCurrentUnit().IsFreezed = false;
        Invoke("NextTurn", delayAfterFreezed);
    }

    /// <summary>
    /// Returns true at the first ability that is available and has at least one target. A null
    /// target list counts as none.
    /// </summary>
    private bool CurrentUnitHasUsableAbility()
    {
        Unit unit = GetCurrentUnit().unit;
        List<Ability> abilities = unit.GetUnitInfo().Abilities;

        for (int abilityIndex = 0; abilityIndex < abilities.Count; abilityIndex++)
        {
            if (!unit.CheckAbilityAvailability(abilityIndex))
                continue;

            List<UnitOnBattleboard> targets = unit.GetPossibleTargets(abilityIndex);
            if (targets != null && targets.Count > 0)
                return true;
        }

        return false;
    }

    private void ClearTurnSelection()
    {
        selectedAbilityIndex = -1;
        selectedTarget = null;

        foreach (UnitOnBattleboard item in GetAllUnits())
        {
            item.PortraitSetter.ShowPossibleTargetSelection(false);
            item.PortraitSetter.ShowTargetSelection(false);
            item.PortraitSetter.ShowYourTurn(false, false);
            item.PossibelTarget = false;
        }
    }
    /// <summary>
    /// A voice line plays only with no banter running and the unit not frozen. It also requires the
    /// unit to be on the player's team or not classified as Unit. Example: an ordinary AI Unit
    /// stays silent.
    /// </summary>
    private bool GetVoiceLineAllowness()
    {
        return !banterIsPlaying && !GetCurrentUnit().IsFreezed && (currentTurnTeam.isPlayer || !(GetCurrentUnit().unit.GetUnitInfo().UnitClassification == E_UnitClassification.Unit));
    }
    /// <summary>
    /// True when no placement point of the team holds a unit.
    /// </summary>
    public bool CheckForAllTeamsUnitsGone(Team team)
    {
        foreach (var item in team.placementPoints)
        {
            if (item.unitOnBattleboard != null)
            {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// Removes the loser's army units from the region. It records and deletes every defeated unit
    /// whose CurrentDeaths has reached MaxHealthPoints (example: MaxHealthPoints 3, CurrentDeaths 3
    /// removes it). It then drops temporary units, destroys every battleboard object (inactive ones
    /// included) and applies the consequences.
    /// </summary>
    private void BattleEndedWithPlayer(BattleReport br)
    {
        MusicManager.Instance.RequestStopMusic(3);
        foreach (var item in br.winner.enemyTeam.country.Army.Units)
        {
            regionAtStake.RemoveCharacter(item);
        }

        foreach (var item in leftTeam.DefeatedUnits)
        {
            if (item.unit.CurrentDeaths >= item.unit.MaxHealthPoints)
            {
                Debug.Log($"l: {item.unit} {item.unit.CurrentDeaths} >= {item.unit.MaxHealthPoints}");
                item.team.country.Army.DiedHeroes.Add(item.unit);
                item.unit.GetUnitInfo().DeleteUnit(item.team.country, item.unit, false, false);
                regionAtStake.RemoveCharacter(item.unit);
            }
        }

        foreach (var item in rightTeam.DefeatedUnits)
        {
            if (item.unit.CurrentDeaths >= item.unit.MaxHealthPoints)
            {
                Debug.Log($"r: {item.unit} {item.unit.CurrentDeaths} >= {item.unit.MaxHealthPoints}");
                item.team.country.Army.DiedHeroes.Add(item.unit);
                item.unit.GetUnitInfo().DeleteUnit(item.team.country, item.unit, false, false);
                regionAtStake.RemoveCharacter(item.unit);
            }
        }

        Debug.Log("Удаляем всех временных персов из армий");
        // Temporary units are removed only after the dead-hero handling above has already used
        // them.
        leftTeam.country.Army.Units.RemoveAll(new Predicate<Unit>((item) => item.IsTemporaryUnit));
        rightTeam.country.Army.Units.RemoveAll(new Predicate<Unit>((item) => item.IsTemporaryUnit));


        foreach (var item in GameObject.FindObjectsByType<UnitOnBattleboard>(FindObjectsInactive.Include, FindObjectsSortMode.None))
        {
            Destroy(item.gameObject);
        }

        ApplyConsequences(br);
    }

    /// <summary>
    /// The loser gets DefeatFineInVictoryPoints added, and the winner gets the gold and
    /// victory-point bonuses. A victory over the country takes all of the loser's districts and
    /// gold. Otherwise the district changes hands only when the loser was defending.
    /// </summary>
    private void ApplyConsequences(BattleReport br)
    {
        //Награды победителю и наказания побежденному
        br.winner.enemyTeam.country.Resources[E_Resource.VictoryPoints] += GameManager.Instance.gameSession.GameRules.DefeatFineInVictoryPoints;
        br.winner.country.Resources[E_Resource.Gold] += GameManager.Instance.gameSession.GameRules.VictoryBonusInGold;
        br.winner.country.Resources[E_Resource.VictoryPoints] += GameManager.Instance.gameSession.GameRules.VictoryBonusInVictoryPoints;

        if (br.victoryOverCountry)//Если победили над противником, явно больше чем в букете городов не хватало
        {
            // District references are gathered into a separate list first, so the loop over
            // DistrictsIds has finished before RemoveDistrict runs.
            List<District> tempDistrictsList = new List<District>();

            for (int i = 0; i < br.winner.enemyTeam.country.DistrictsIds.Count; i++)
            {
                tempDistrictsList.Add(GameManager.Instance.gameSession.FindDistrictById(br.winner.enemyTeam.country.DistrictsIds[i]).districtFunc);
            }

            foreach (var item in tempDistrictsList)
            {
                br.winner.enemyTeam.country.RemoveDistrict(item);
            }

            if (br.loosingSideWasDefending)
            {
                br.winner.country.AddNewDistrict(regionAtStake.districtFunc);
            }

            // The loser's whole gold is added to the winner; this method does not reduce the
            // loser's gold.
            br.winner.country.Resources[E_Resource.Gold] += br.winner.enemyTeam.country.Resources[E_Resource.Gold];
            //Награда за победу над государством, в котором уже было меньше городов, чем нужно было
            br.winner.country.Resources[E_Resource.VictoryPoints] += GameManager.Instance.gameSession.GameRules.VictoryOverCountryBonusInVictoryPoints;

            // Every country's leader reacts to the losing leader's death. Then the winner speaks
            // if the player lost, and the loser speaks otherwise.
            if (BattleReport.playerInvolved)
            {
                for (int i = 0; i < GameManager.Instance.gameSession.Countries.Count; i++)
                {
                    GameManager.Instance.gameSession.Countries[i].Leader.ReactToAnotherLeadersDeath(br.winner.enemyTeam.country.Leader);
                }

                if (br.winner.enemyTeam.country.Leader.IsPlayer)
                {
                    br.winner.country.Leader.LeaderMB.OpenDialogUI(br.winner.country.Leader.LeaderMB.lines.ReactionOverVictoryOverPlayer, true);

                }
                else
                {
                    br.winner.enemyTeam.country.Leader.LeaderMB.OpenDialogUI(br.winner.enemyTeam.country.Leader.LeaderMB.lines.ReactionOverDefeatOverPlayer, true);
                }
            }
        }
        else if (br.loosingSideWasDefending)//если есть проигравший-защищающийся, то передаем ему тренчу
        {
            // RemoveDistrict charges the holder DistrictLostInCombat (DistrictInfo.LooseRegion).
            br.winner.enemyTeam.country.RemoveDistrict(regionAtStake.districtFunc);
            br.winner.country.AddNewDistrict(regionAtStake.districtFunc);
        }

        GameSession gameSession = GameManager.Instance.gameSession;
        // This counter goes up when the player took a defended district.
        if (br.winner.isPlayer && br.loosingSideWasDefending)
        gameSession.ConqueredEnemyDistricts = gameSession.ConqueredEnemyDistricts + 1;


        // A player battle shows the battle-over screen and leaves battle mode. An AI battle closes
        // directly.
        if (BattleReport.playerInvolved)
        {
            battleOverScreen.GetComponent<BattleOverScreen>().Initialize(this, br);

            GameManager.Instance.IsInBattleMode = false;
            // && binds tighter than ||, so the first-battle instruction is marked shown when the
            // player wins. It is also marked when the player lost and the losing side lost all its
            // units.
            if (br.winner.enemyTeam.isPlayer && br.loosingSideLostAllUnits || br.winner.isPlayer)
            {
                IngameInstructionShower.MarkAsShown(E_IngameInstruction.firstBattle);
                Debug.Log("help marked");
            }

        }
        else
        {
            Close();
        }

    }
    /// <summary>
    /// Highlights the region and refreshes stats. For player battles it also hides every battle
    /// screen, unlocks and restores the camera and tells InputManager the window closed. Last, it
    /// notifies the current country's leader that the battle ended.
    /// </summary>
    public void Close()
    {
        regionAtStake.districtFunc.HighlightDistrict(5);
        GameManager.Instance.UpdateStats();
        GameManager.Instance.mainInfoChanged?.Invoke();
        if (BattleReport.playerInvolved)
        {
            battlePreviewScreen.SetActive(false);
            battleScreen.SetActive(false);
            battleOverScreen.gameObject.SetActive(false);
            InputManager.Instance.LockCameraInput = false;
            LeaderMonoBehaviour.GameManager.CameraController.ReturnCameraToPreviousPosition();
            InputManager.Instance.currentWindowClosed();
        }
        GameManager.Instance.gameSession.Countries[LeaderMonoBehaviour.GameManager.gameSession.CurrentCountry].Leader.BattleEnded();
    }

    #region DeathScreen
    /// <summary>
    /// The screen is activated before Initialize, so it is live when it receives the unit.
    /// </summary>
    public void DeathScreenRequest(Unit unit)
    {
        deathScreenScreen.gameObject.SetActive(true);
        deathScreenScreen.Initialize(unit);
    }
    public void OpenDeathScreen(Unit unit)
    {

    }
    #endregion

    #region Interface methods
    /// <summary>
    /// Returns null when the slot at the current index is empty. NextTurn's loop depends on that to
    /// skip empty slots.
    /// </summary>
    public UnitOnBattleboard GetCurrentUnit()
    {
        return currentTurnTeam.placementPoints[currentTurnTeam.currentUnitIndex].unitOnBattleboard;
    }
    /// <summary>
    /// Throws ArgumentException for a country that is on neither side of this battle.
    /// </summary>
    public Team GetTeam(Country country)
    {
        if (leftTeam.country == country)
        {
            return leftTeam;
        }
        else if (rightTeam.country == country)
        {
            return rightTeam;
        }
        else
        {
            throw new ArgumentException();
        }
    }
    /// <summary>
    /// Lists all placed units, left team first, with empty slots left out.
    /// </summary>
    public List<UnitOnBattleboard> GetAllUnits()
    {
        List<UnitOnBattleboard> ret = new List<UnitOnBattleboard>();

        foreach (var item in leftTeam.placementPoints)
        {
            if (item.unitOnBattleboard != null)
            {
                ret.Add(item.unitOnBattleboard);
            }
        }
        foreach (var item in rightTeam.placementPoints)
        {
            if (item.unitOnBattleboard != null)
            {
                ret.Add(item.unitOnBattleboard);
            }
        }
        return ret;
    }
    #endregion

    #region Window
    /// <summary>
    /// Close requests are only logged; a battle can be left only through its own end.
    /// </summary>
    public void CloseRequest() { Debug.Log("Нельзя выходить во время боя))"); }

    /// <summary>
    /// Registers this object as the open window and locks camera input while the battle runs.
    /// </summary>
    public void Open()
    {
        InputManager.Instance.newWindowOpened(gameObject);
        InputManager.Instance.LockCameraInput = true;
    }

    /// <summary>
    /// Camera input stays locked when the window regains focus.
    /// </summary>
    public void Resume()
    {
        InputManager.Instance.LockCameraInput = true;
    }

    public void Pause()
    {

    }

    public void RegionPressed(District pressedDistrict, Country informationReciever)
    {

    }
    #endregion
}
