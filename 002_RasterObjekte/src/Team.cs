/*
 * Holds one side of a battle: its placement spots, UI widgets, country, action points and defeated
 * units. Initialize links the team to its country and BattleManager and claims every placement
 * spot for this team, so it must run before other methods use battleManager. Placement spots are
 * the source of truth for which units are on the field. The free-place count, the alive list and
 * the army UI's filtering all read unitOnBattleboard from them. Action points are held within
 * BattleManager's limits and shown as a text plus colored pips.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using System.Security;

[System.Serializable]
public class Team
{
    [SerializeField] public List<UnitBattlePlace> placementPoints;
    [SerializeField] public Button readyButton;
    [SerializeField] public SelectedUnitPanel selectedUnitUI;
    [SerializeField] public GameObject armyUIParent;
    [SerializeField] public TheArmyUI armyUI;

    [SerializeField] public TMP_Text leaderNameText;
    [SerializeField] public TMP_Text currentActionPointsText;
    [SerializeField] public List<Image> actionPointImages;
    [SerializeField] public GameObject buttonsContainer;
    [SerializeField] public GameObject autoTurnButton;
    [SerializeField] public GameObject leaveRegionButton;
    [SerializeField] public Button skipTurnButton;

    /// <summary>
    /// Left null until Initialize sets it. ActionPoints, IsAttackingTeam and the pip text all
    /// dereference it.
    /// </summary>
    [SerializeField] private BattleManager battleManager;

    public Country country;
    /// <summary>
    /// -1 means no unit of this team has been picked as current yet. Initialize resets it to this
    /// value.
    /// </summary>
    public int currentUnitIndex = -1;

    private int actionPoints;

    private List<UnitOnBattleboard> defeatedUnits = new List<UnitOnBattleboard>();
    public bool isPlayer;

    /// <summary>
    /// The opposing team. BattleReport reads its country's district count through this field.
    /// </summary>
    [HideInInspector]
    public Team enemyTeam;

    /// <summary>
    /// The left team is the attacker. BattleReport uses the same left-side test to mark the loser
    /// as defending.
    /// </summary>
    public bool IsAttackingTeam => battleManager.leftTeam == this;

    public int ActionPoints
    {
        get
        {
            return actionPoints;
        }
        set
        {
            actionPoints = value;
            // The clamp keeps points within 0 to MaxActionPoints. For example, with a max of 5,
            // setting 7 stores 5 and setting -2 stores 0.
            if (actionPoints > battleManager.MaxActionPoints) { actionPoints = battleManager.MaxActionPoints; }
            if (actionPoints < 0) { actionPoints = 0; }
            // Every assignment through the property redraws the text and pips, so the display
            // cannot fall out of step with the value.
            UpdateCurrentActionPointsText();
        }
    }

    public List<UnitOnBattleboard> DefeatedUnits { get => defeatedUnits; set => defeatedUnits = value; }
    public BattleManager BattleManager { get => battleManager; }

    public void Initialize(Country country, BattleManager battleManager, bool isPlayer)
    {
        this.country = country;
        this.battleManager = battleManager;
        this.isPlayer = isPlayer;

        defeatedUnits = new List<UnitOnBattleboard>();
        // The backing field is written directly, so the starting value skips the clamp and the
        // text update until the next property set.
        actionPoints = battleManager.StartingActionPoints;
        currentUnitIndex = -1;

        leaderNameText.text = country.Leader.LeaderName;

        SetActionButtonsActive(false);
        autoTurnButton.gameObject.SetActive(false);
        readyButton.interactable = false;

        foreach (UnitBattlePlace unitBattlePlace in placementPoints)
        {
            // Each spot is given a back-reference to this team, so a spot can report which side it
            // belongs to.
            unitBattlePlace.Team = this;
        }
    }

    /// <summary>
    /// Кнопка врубает Автобой у игрока.
    /// </summary>
    public void SetUpAutoTurnButton()
    {
        // Only a player team shows the container and auto-turn button. Leave and skip are hidden
        // in both cases.
        buttonsContainer.gameObject.SetActive(isPlayer);
        autoTurnButton.gameObject.SetActive(isPlayer);
        leaveRegionButton.gameObject.SetActive(false);
        skipTurnButton.gameObject.SetActive(false);
    }

    /// <summary>
    /// Включает или выключает кнопки действий команды в битве.
    /// </summary>
    public void SetActionButtonsActive(bool active)
    {
        buttonsContainer.gameObject.SetActive(active);
        leaveRegionButton.gameObject.SetActive(active);
        skipTurnButton.gameObject.SetActive(active);
    }

    /// <summary>
    /// Возвращает количество свободных мест команды.
    /// </summary>
    public int GetFreePlacesCount()
    {
        int freePlaces = 0;
        foreach (UnitBattlePlace unitBattlePlace in placementPoints)
        {
            // A spot with no unit counts as free. For example, 6 spots holding 4 units return 2.
            if (unitBattlePlace.unitOnBattleboard == null) { freePlaces++; }
        }
        Debug.Log("На поле " + country.Leader.LeaderName + " есть " + freePlaces + " свободных мест.");
        return freePlaces;
    }

    /// <summary>
    /// Возвращает всех юнитов, что живы
    /// </summary>
    public List<UnitOnBattleboard> GetAllAliveFriendlies()
    {
        List<UnitOnBattleboard> unitOnBattleboards = new List<UnitOnBattleboard>();
        for (int i = 0; i < placementPoints.Count; i++)
        {
            // Only spots that hold a unit are added. Defeated units are tracked apart in
            // defeatedUnits.
            if (placementPoints[i].unitOnBattleboard != null)
            {
                unitOnBattleboards.Add(placementPoints[i].unitOnBattleboard);
            }
        }
        return unitOnBattleboards;
    }

    public void UpdateCurrentActionPointsText()
    {
        // The denominator follows MaxActionPoints; pips past actionPoints are drawn inactive.
        currentActionPointsText.text = ResourcesManager.Instance.GetLocilizedString("UI", "The Army's Action Points") +
            ": " + actionPoints.ToString() + "/" + battleManager.MaxActionPoints;
        for (int i = 0; i < actionPointImages.Count; i++)
        {
            // Pips with an index below the point count use the active color. For example, 3 points
            // across 5 pips light the first 3.
            if (i < actionPoints) { actionPointImages[i].color = battleManager.ActiveActionPointsColor; }
            else actionPointImages[i].color = battleManager.InactiveActionPointsColor;
        }
    }

    public UnitOnBattleboard CheckForDeadLeader()
    {
        // Only the first Leader found is looked at. If it has not reached its death limit, the
        // loop stops and null is returned without checking further entries.
        foreach (UnitOnBattleboard deadUnit in defeatedUnits)
        {
            if (deadUnit.unit.GetUnitInfo().UnitClassification == E_UnitClassification.Leader)
            {
                // A leader counts as finally dead once CurrentDeaths reaches or passes
                // MaxHealthPoints.
                if (deadUnit.unit.CurrentDeaths >= deadUnit.unit.MaxHealthPoints)
                {
                    return deadUnit;
                }
                else { break; }
            }
        }
        return null;
    }
}
