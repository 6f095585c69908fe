using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;

/// <summary>
/// The ruler of a country. The player's leader waits for the player; every other leader plays its
/// country's turn itself: it keeps its army ready, goes to war and attacks a neighbouring district,
/// and places its units when a battle starts.
/// </summary>
public class Leader
{
    [JsonIgnore]
    public Country Country { get; set; }
    [JsonIgnore]
    public LeaderMonoBehaviour LeaderMB { get; set; }

    public E_Leader LeaderType;
    public bool IsPlayer;
    public bool armyRedDot;
    public bool inventoryRedDot;
    /// <summary>
    /// A war line waiting to be said to the player at the leader's next turn.
    /// </summary>
    protected bool specialWarLinePending;

    /// <summary>
    /// Chance in percent that a leader at peace declares war at its turn.
    /// </summary>
    protected virtual int WarDeclarationChance => 15;
    /// <summary>
    /// Chance in percent that a leader at war attacks a neighbouring district at its turn.
    /// </summary>
    protected virtual int AttackChance => 60;

    public Leader() { }

    public Leader(LeaderMonoBehaviour leaderMonoBehaviour)
    {
        LeaderMB = leaderMonoBehaviour;
    }

    public Leader(LeaderMonoBehaviour leaderMonoBehaviour, E_Leader leaderType) : this(leaderMonoBehaviour)
    {
        LeaderType = leaderType;
    }

    /// <summary>
    /// The leader's name as the game's texts give it.
    /// </summary>
    [JsonIgnore]
    public virtual string LeaderName => ResourcesManager.Instance != null ? ResourcesManager.Instance.GetLeaderName(LeaderType) : LeaderType.ToString();

    [JsonIgnore]
    public GameId LeaderUnitType => GetLeaderUnitType();

    protected virtual GameId GetLeaderUnitType()
    {
        switch (LeaderType)
        {
            case E_Leader.Player: return CoreUnitIds.ShadowLeaderCustom;
            case E_Leader.TheCollector: return CoreUnitIds.Explorer;
            case E_Leader.TheConqueror: return CoreUnitIds.Conqueror;
            default: return CoreUnitIds.UniterYoungAdult;
        }
    }

    protected virtual void HandleSacredDistricts() { }

    /// <summary>
    /// True with the given chance in percent: 0 never, 100 always.
    /// </summary>
    public static bool MakeProbabilityWeightedDecision(int percent)
    {
        return Random.Range(0, 100) < percent;
    }

    #region Battle
    /// <summary>
    /// Fills the team's free places with the units that may fight for the district at stake: units
    /// not already on the board and not serving in another region, the strongest first. A unit
    /// goes back to the place it held last time when that place is free.
    /// </summary>
    public void PlaceUnitsOnBattleboard(Team team)
    {
        List<Unit> candidates = new List<Unit>();
        foreach (Unit unit in Country.Army.Units)
        {
            if (IsOnBoard(team, unit)) continue;
            RegionPlacementInfo placement = DistrictInfo.FindRegionPlacementInfoForCharacter(unit);
            if (placement.isInRegion && team.BattleManager.regionAtStake != null && placement.regionId != team.BattleManager.regionAtStake.RegionId) continue;
            candidates.Add(unit);
        }
        candidates.Sort((a, b) => (b.CurrentHealth * 1000 + b.CurrentDefPoints).CompareTo(a.CurrentHealth * 1000 + a.CurrentDefPoints));

        foreach (Unit unit in candidates)
        {
            int place = -1;
            if (unit.LastTimeUnitPlacementIndex >= 0 && unit.LastTimeUnitPlacementIndex < team.placementPoints.Count
                && team.placementPoints[unit.LastTimeUnitPlacementIndex].unitOnBattleboard == null)
            {
                place = unit.LastTimeUnitPlacementIndex;
            }
            else
            {
                place = team.placementPoints.FindIndex(item => item.unitOnBattleboard == null);
            }
            if (place < 0) break;
            team.placementPoints[place].AutoPlaceUnit(unit);
            unit.LastTimeUnitPlacementIndex = place;
        }
    }

    private static bool IsOnBoard(Team team, Unit unit)
    {
        foreach (UnitBattlePlace place in team.placementPoints)
        {
            if (place.unitOnBattleboard != null && place.unitOnBattleboard.unit == unit) return true;
        }
        return false;
    }

    /// <summary>
    /// Before a fight the AI heals its wounded units and buys units while it has fewer than the six
    /// a team can place, as far as its resources allow.
    /// </summary>
    public void ConsiderToImproveArmyBeforeFight()
    {
        foreach (Unit unit in Country.Army.Units)
        {
            if (unit.CurrentDefPoints < unit.MaxDefPoints && unit.CheckHealingFromMenuPossible(Country))
            {
                unit.HealFromMenu(Country);
            }
        }

        if (ResourcesManager.Instance == null) return;
        bool bought = true;
        while (bought && Country.Army.Units.Count < 6)
        {
            bought = false;
            foreach (UnitInfo info in ResourcesManager.Instance.UnitInfos)
            {
                if (info.IsBuyable && info.CheckBuyingPossibility(Country))
                {
                    info.BuyUnit(Country);
                    bought = true;
                    break;
                }
            }
        }
    }

    /// <summary>
    /// The battle the current country fought is over: an AI leader finishes its turn.
    /// </summary>
    public void BattleEnded()
    {
        if (!IsPlayer && GameManager.Instance != null)
        {
            GameManager.Instance.EndTurn();
        }
    }

    /// <summary>
    /// Another leader lost the last of its country: a leader that has something to say about it
    /// says it to the player.
    /// </summary>
    public void ReactToAnotherLeadersDeath(Leader diedLeader)
    {
        if (diedLeader == this || IsPlayer || LeaderMB == null || LeaderMB.lines == null) return;
        if (Country == null || Country.DistrictsIds.Count == 0) return;
        string line = LeaderMB.lines.GetReactionOverDiedLeader(diedLeader.LeaderType);
        if (line != null)
        {
            LeaderMB.OpenDialogUI(line, false);
        }
    }
    #endregion

    #region Turn
    /// <summary>
    /// The AI plays its country's turn: diplomacy, then at most one attack. Without a battle that
    /// waits for the player, the turn ends here; otherwise BattleEnded ends it.
    /// </summary>
    public virtual void MakeTurn()
    {
        GameManager gameManager = GameManager.Instance;
        HandleSacredDistricts();
        if (specialWarLinePending && LeaderMB != null && LeaderMB.lines != null)
        {
            specialWarLinePending = false;
            LeaderMB.OpenDialogUI(LeaderMB.lines.WarLine, true);
        }

        ConsiderDiplomacy(gameManager.gameSession);

        District target = ChooseDistrictToAttack(gameManager.gameSession);
        if (target != null && MakeProbabilityWeightedDecision(AttackChance))
        {
            gameManager.Attack(Country, target);
            return;
        }
        gameManager.EndTurn();
    }

    /// <summary>
    /// At peace with a neighbour, the leader may declare war on it.
    /// </summary>
    protected virtual void ConsiderDiplomacy(GameSession session)
    {
        foreach (Relationship relationship in session.FindCountryRelationships(Country.CountryId))
        {
            if (relationship.AtWar) continue;
            Country other = session.Countries[relationship.FirstCountryId == Country.CountryId ? relationship.SecondCountryId : relationship.FirstCountryId];
            if (other.DistrictsIds.Count == 0 || !IsNeighbour(other)) continue;
            if (MakeProbabilityWeightedDecision(WarDeclarationChance))
            {
                GameManager.Instance.DeclareWar(Country, other);
            }
        }
    }

    private bool IsNeighbour(Country other)
    {
        foreach (District district in GameManager.districts)
        {
            if (district.districtInfo != null && district.districtInfo.holder == other && district.CheckForBeingNearCountry(Country)) return true;
        }
        return false;
    }

    /// <summary>
    /// A district next to this country held by nobody or by a country at war with it; the weakest
    /// holder is preferred.
    /// </summary>
    protected virtual District ChooseDistrictToAttack(GameSession session)
    {
        District best = null;
        int bestScore = int.MaxValue;
        foreach (District district in GameManager.districts)
        {
            if (district.districtInfo == null || district.districtInfo.holder == Country) continue;
            if (!district.CheckForBeingNearCountry(Country)) continue;
            Country holder = district.districtInfo.holder;
            if (holder != null && !session.FindRelationship(Country.CountryId, holder.CountryId).AtWar) continue;
            int score = holder == null ? -1 : holder.Army.Units.Count;
            if (score < bestScore)
            {
                bestScore = score;
                best = district;
            }
        }
        return best;
    }
    #endregion
}
