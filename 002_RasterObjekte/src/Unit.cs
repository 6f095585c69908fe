/*
 * Holds one unit's lasting state (defence points, deaths counted against health, satisfaction,
 * inventory and a pending shield flag) together with the base battle logic that subclasses
 * override. Stats come from the UnitInfo found by DefinitionId through ResourcesManager, plus
 * bonuses summed over inventory items. Battle queries go through the static battleManager, which
 * must be set before any targeting, ability or action-point method runs. Friendly and enemy lists
 * are read from the placement points of its currentTurnTeam. Damage drains defence points, and
 * each depletion adds a death and refills defence. Map healing charges a country's resources.
 */
using DG.Tweening;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Localization;
using Newtonsoft.Json;

/// <summary>
/// Represents a unit in the battle system, leader or common soldier.
/// Contains the base logic.
/// </summary>
public class Unit : IInventoryOwner
{
    [JsonProperty]
    public GameId DefinitionId { get; private set; }
    public E_Country CurrentCountry { get => currentCountry; set => currentCountry = value; }
    [JsonIgnore]
    public float MaxDefPoints => UnityEngine.Mathf.Max(0.0f, GetUnitInfo().MaxDefPoints + GetActiveItemBonus(definition => definition.GetDefencePointsBonus(this)));
    [JsonIgnore]
    public float MaxHealthPoints => UnityEngine.Mathf.Max(0.0f, GetUnitInfo().MaxDeaths + GetActiveItemBonus(definition => definition.GetHealthPointsBonus(this)));
    /// <summary>
    /// Falls back to 3 when no UnitInfo is found for DefinitionId.
    /// </summary>
    [JsonIgnore]
    public int InventoryCapacity => GetUnitInfo()?.InventoryCapacity ?? 3;
    /// <summary>
    /// Never returns null: the getter creates an inventory when needed, and assigning null stores
    /// an empty one.
    /// </summary>
    public Inventory Inventory { get => inventory ??= new Inventory(); set => inventory = value ?? new Inventory(); }
    public LimitedTimeHeroSetting LimitedTimeHeroSetting { get => limitedTimeHeroSetting; set => limitedTimeHeroSetting = value; }
    [JsonIgnore]
    public float CurrentHealth => MaxHealthPoints - CurrentDeaths;
    [JsonIgnore]
    public float CurrentDefPointsLost => MaxDefPoints - CurrentDefPoints;
    public float CurrentDefPoints { get => сurrentDefPoints; set => сurrentDefPoints = value; }
    public float CurrentDeaths { get => currentDeaths; set => currentDeaths = value; }
    public bool IsFreeUnit { get => isFreeUnit; set => isFreeUnit = value; }
    public bool IsTemporaryUnit { get => isTemporaryUnit; set => isTemporaryUnit = value; }
    public int LastTimeUnitPlacementIndex { get => lastTimeUnitPlacementIndex; set => lastTimeUnitPlacementIndex = value; }

    private E_Country currentCountry;
    
    private float сurrentDefPoints;
    private float currentDeaths;
    /// <summary>
    /// Holds -1 until a placement index is assigned.
    /// </summary>
    private int lastTimeUnitPlacementIndex = -1;
    private bool isFreeUnit;
    private bool isTemporaryUnit;

    [JsonIgnore]
    protected static BattleManager battleManager;
    private int satisfactionLevel = 50;
    private CharacterDialog characterDialog;
    [JsonProperty]
    private bool shieldForNextBattle;
    private Inventory inventory = new Inventory();
    private LimitedTimeHeroSetting limitedTimeHeroSetting;

    [JsonIgnore]
    public static BattleManager BattleManager { get => battleManager; set => battleManager = value; }

    public int SatisfactionLevel
    {
        get
        { return satisfactionLevel; }
        set
        {
            // Clamped to 0..100, so setting 130 stores 100 and -5 stores 0.
            satisfactionLevel = value;
            if(satisfactionLevel > 100)
            {
                satisfactionLevel = 100;
            }
            if(satisfactionLevel < 0)
            {
                satisfactionLevel = 0;
            }
        }
    }
    public CharacterDialog CharacterDialog
{ get { if (characterDialog == null) characterDialog = new CharacterDialog(); return characterDialog; } set => characterDialog = value; }
    
    public bool CanReceiveItem(ItemDefinition definition, out string reason)
    {
        // On success reason is null; on failure it describes the first check that failed.
        if (definition == null)
        {
            reason = "Item definition is required.";
            return false;
        }

        if (!definition.CanApplyTo(this))
        {
            reason = $"Item '{definition.gameId}' cannot be assigned to '{DefinitionId}'.";
            return false;
        }

        reason = null;
        return true;
    }

    public bool CanSpendItem(ItemDefinition definition, out string reason)
    {
        // Spend usefulness is tested only after the receive checks pass, so a null definition
        // never reaches CanSpend.
        if (!CanReceiveItem(definition, out reason))
        {
            return false;
        }

        if (!definition.CanSpend(this))
        {
            reason = $"Item '{definition.gameId}' has no useful spend effect for '{DefinitionId}'.";
            return false;
        }

        return true;
    }

    public float CalculateConfiguredHeal(float baseHeal)
    {
        // Item bonuses can be negative. A base heal of 5 with a -8 bonus gives 0, never a negative
        // heal.
        return Mathf.Max(0.0f, baseHeal + GetActiveItemBonus(definition => definition.GetHealBonus(this)));
    }

    public bool StartsBattlesWithShield()
    {
        return HasActiveItemEffect(definition => definition.StartsBattlesWithShield(this));
    }

    public void ActivateShieldForNextBattle()
    {
        shieldForNextBattle = true;
    }

    public bool ConsumeShieldForBattleStart()
    {
        // A shield comes from either the one-shot flag or a lasting item effect. The flag is
        // cleared on every call, so a second call in the same battle start reflects only items.
        bool shouldShield = shieldForNextBattle || StartsBattlesWithShield();
        shieldForNextBattle = false;
        return shouldShield;
    }

    public bool StartsBattlesWithSelfFreeze()
    {
        return HasActiveItemEffect(definition => definition.StartsBattlesWithSelfFreeze(this));
    }

    /// <summary>
    /// Inherited.
    /// Used to check if some ability of one of the units on a enemy team needs to affect this ability somehow.
    /// </summary>
    protected virtual bool CheckAbilityInavailabilityOverride(int abilityIndex)
    {
        return false;
    }
    /// <summary>
    /// For those units who have some chance of using or not using an ability and logic behind that chance.
    /// </summary>
    protected virtual int CheckAbilityUsageChance(int abilityIndex, int maxChance)
    {
        return 0;
    }

    public virtual List<UnitOnBattleboard> GetPossibleTargets(int abilityIndex)
    {
        // The base class knows only ability 0, the basic attack, and returns null for any other
        // index; subclasses override this for their own abilities.
        if (abilityIndex == 0)
        {
            return GetPossibleTargetsForBasicAttack();
        }

        return null;
    }
    public UnitInfo GetUnitInfo()
    {
        // Every call looks the definition up again. Most members below use the result without a
        // null check, so DefinitionId must refer to a known unit.
        return ResourcesManager.Instance.GetUnitInfo(DefinitionId);
    }
    /// <summary>
    /// Sets up initial character stats.
    /// </summary>
    public void SetInitialStats()
    {
        UnitInfo unitInfo = GetUnitInfo();
        // Resets to the unit info's raw MaxDefPoints without item bonuses, clears deaths and sets
        // satisfaction to 50. Inventory and the shield flag are left as they are.
        сurrentDefPoints = unitInfo.MaxDefPoints;
        currentDeaths = 0;
        satisfactionLevel = 50;
    }

    public void Initialize(GameId definitionId)
    {
        // Rejects an invalid id before changing any state.
        if (!definitionId.IsValid)
        {
            throw new ArgumentException("Unit definition ID must be valid.", nameof(definitionId));
        }

        DefinitionId = definitionId;
        SetInitialStats();
    }

    public static List<UnitOnBattleboard> GetAllAliveEnemies()
    {
        List<UnitOnBattleboard> targetUnitOnBattleboards = new List<UnitOnBattleboard>();
        // A unit counts as alive when it occupies a placement point. Enemies are the enemyTeam of
        // whichever team has the turn, not of the team this unit belongs to.
        for (int placementIndex = 0; placementIndex < battleManager.currentTurnTeam.enemyTeam.placementPoints.Count; placementIndex++)
        {
            if (battleManager.currentTurnTeam.enemyTeam.placementPoints[placementIndex].unitOnBattleboard != null)
            {
                targetUnitOnBattleboards.Add(battleManager.currentTurnTeam.enemyTeam.placementPoints[placementIndex].unitOnBattleboard);
            }
        }
        return targetUnitOnBattleboards;
    }

    public static List<UnitOnBattleboard> GetAllAliveEnemies(E_UnitClassification e_UnitClassification)
    {
        List<UnitOnBattleboard> targetUnitOnBattleboards = new List<UnitOnBattleboard>();
        for (int placementIndex = 0; placementIndex < battleManager.currentTurnTeam.enemyTeam.placementPoints.Count; placementIndex++)
        {
            // Same scan as above, also keeping only units whose unit info has the requested
            // classification.
            if (battleManager.currentTurnTeam.enemyTeam.placementPoints[placementIndex].unitOnBattleboard != null && battleManager.currentTurnTeam.enemyTeam.placementPoints[placementIndex].unitOnBattleboard.unit.GetUnitInfo().UnitClassification == e_UnitClassification)
            {
                targetUnitOnBattleboards.Add(battleManager.currentTurnTeam.enemyTeam.placementPoints[placementIndex].unitOnBattleboard);
            }
        }
        return targetUnitOnBattleboards;
    }

    public static List<UnitOnBattleboard> GetAllAliveFriendlies()
    {
        List<UnitOnBattleboard> targetUnitOnBattleboards = new List<UnitOnBattleboard>();
        // Friendlies are the units on the team whose turn it is.
        for (int placementIndex = 0; placementIndex < battleManager.currentTurnTeam.placementPoints.Count; placementIndex++)
        {
            if (battleManager.currentTurnTeam.placementPoints[placementIndex].unitOnBattleboard != null)
            {
                targetUnitOnBattleboards.Add(battleManager.currentTurnTeam.placementPoints[placementIndex].unitOnBattleboard);
            }
        }
        return targetUnitOnBattleboards;
    }

    public static List<UnitOnBattleboard> GetAllAliveFriendlies(E_UnitClassification e_UnitClassification)
    {
        List<UnitOnBattleboard> targetUnitOnBattleboards = new List<UnitOnBattleboard>();
        for (int placementIndex = 0; placementIndex < battleManager.currentTurnTeam.placementPoints.Count; placementIndex++)
        {
            if(battleManager.currentTurnTeam.placementPoints[placementIndex].unitOnBattleboard != null && battleManager.currentTurnTeam.placementPoints[placementIndex].unitOnBattleboard.unit.GetUnitInfo().UnitClassification == e_UnitClassification)
            {
                targetUnitOnBattleboards.Add(battleManager.currentTurnTeam.placementPoints[placementIndex].unitOnBattleboard);
            }    
        }
        return targetUnitOnBattleboards;
    }

    public virtual List<UnitOnBattleboard> GetPossibleTargetsForBasicAttack()
    {
        return GetAllAliveEnemies();
    }

    public virtual void ApplyAbility(int abilityIndex, UnitOnBattleboard target)
    {
        if (abilityIndex == 0)
        {
            ApplyBasicAttack(target);
        }
        ApplyAbilitysChangeForArmyActionPoints(abilityIndex);
    }
    protected virtual void ApplyBasicAttack(UnitOnBattleboard target)
    {
        // Base damage is variable 0 of ability 0, plus satisfaction and item bonuses. The battle
        // manager's current unit is reported as the damage dealer.
        target.RecieveDamage(GetAllDamageBonuses(GetUnitInfo().Abilities[0].Variables[0].variable), battleManager.GetCurrentUnit(), true);
    }

    /// <summary>
    /// Here are collected all the bonuses that can be applied on damage dealing ability
    /// </summary>
    protected float GetAllDamageBonuses(float baseDamage)
    {
        float totalDamageBonus = baseDamage;
        // The satisfaction bonus for the unit's current level may be absent and then adds nothing.
        var (levelIndex, levelBonus) = GetUnitInfo().GetCurrentSatisfactionLevelBonus(this);
        totalDamageBonus += levelBonus != null ? levelBonus.damageBonus : 0;
        totalDamageBonus += GetActiveItemBonus(definition => definition.GetDamageBonus(this));
        // Worked example: base 4, level bonus +2 and item bonus -10 give -4, which is clamped to
        // 0.
        if (totalDamageBonus < 0)
        {
            totalDamageBonus = 0;
        }
        return totalDamageBonus;
    }
    public virtual DamageReport RecieveDamage(float damage, UnitOnBattleboard damageDealer, UnitOnBattleboard unitOnBattleboardDamageReciever)
    {
        // The whole hit is taken from defence, and any excess beyond what remains is discarded.
        // With 3 defence a hit of 10 leaves -7, adds one death and refills defence to
        // MaxDefPoints, so one hit causes at most one death.
        CurrentDefPoints -= damage;
        DamageReport currentDamageReport = new DamageReport();
        // The report records the incoming amount as given, not how much defence was actually
        // removed.
        currentDamageReport.factialDamageRecieved = damage;
        if (CurrentDefPoints <= 0)
        {
            currentDeaths++;
            CurrentDefPoints = MaxDefPoints;
            currentDamageReport.healthHasBeenLost = true;
        }
        // Checked on every hit, so a unit already at its maximum deaths is reported as dead again
        // even without a new death.
        if (currentDeaths >= MaxHealthPoints)
        {
            currentDamageReport.hasDied = true;
        }
        return currentDamageReport;
    }

    public float GetUnitInfoVariable(int abilityIndex, int variableIndex)
    {
        // No bounds checks: a wrong ability or variable index throws from the list access.
        return GetUnitInfo().Abilities[abilityIndex].Variables[variableIndex].variable;
    }


    public virtual float RecieveHeal(float heal, UnitOnBattleboard healDealer = null)
    {
        // Heal restores defence points only, capped at MaxDefPoints; the returned value is the
        // amount actually restored.
        float before = CurrentDefPoints;
        CurrentDefPoints += heal;
        if(CurrentDefPoints >= MaxDefPoints)
        {
            CurrentDefPoints = MaxDefPoints;
        }
        return CurrentDefPoints - before;
    }
    /// <summary>
    /// Unit heal option that ONLY for map interface. Automatically updates all possible interface infos
    /// </summary>
    public void HealFromMenu(Country country)
    {
        //устанавливаем цену лечения зависимо от изменения хп воина
        UnitInfo unitOnBatllBordInfo = GetUnitInfo();
        // Each fixed cost entry is added to the country's resource as is. No balance check is made
        // here; CheckHealingFromMenuPossible computes the same totals.
        for (int i = 0; i < unitOnBatllBordInfo.FixedHealingCost.Count; i++)
        {
            country.Resources[unitOnBatllBordInfo.FixedHealingCost[i].resourceToChange] += unitOnBatllBordInfo.FixedHealingCost[i].changesQuantity;
        }
        for (int i = 0; i < unitOnBatllBordInfo.HealingCostPerDefPoint.Count; i++)
        {
            // The lost defence is truncated to an int before multiplying, for example 3.7 lost
            // gives 3 × quantity. It must be read before defence is refilled below, or the
            // per-point cost would be zero.
            country.Resources[unitOnBatllBordInfo.HealingCostPerDefPoint[i].resourceToChange] += (int)CurrentDefPointsLost * unitOnBatllBordInfo.HealingCostPerDefPoint[i].changesQuantity;
        }
        CurrentDefPoints = MaxDefPoints;
        // Refreshes every UnitOnBattleboard in the scene, inactive ones included, then raises the
        // info and army change events for the UI.
        UnitOnBattleboard[] unitOnBattleboards = UnityEngine.Object.FindObjectsByType<UnitOnBattleboard>(FindObjectsInactive.Include, FindObjectsSortMode.None);
        for (int i = 0; i < unitOnBattleboards.Length; i++)
        {
            unitOnBattleboards[i].UpdateStats();
        }
        GameManager.Instance.mainInfoChanged?.Invoke();
        TheArmyUI.armyChanged?.Invoke();
    }
    /// <summary>
    /// Checks if healing from menu is possible considering existing resources(if needed) and healing properties needed to buy for final stat.
    /// </summary>
    public bool CheckHealingFromMenuPossible(Country country)
    {
        UnitInfo unitOnBatllBordInfo = GetUnitInfo();
        // Changes are summed per resource, so several entries touching the same resource are
        // checked as one total.
        Dictionary<E_Resource, int> totalChanges = new Dictionary<E_Resource, int>();
        for (int i = 0; i < unitOnBatllBordInfo.FixedHealingCost.Count; i++)
        {
            totalChanges.TryGetValue(unitOnBatllBordInfo.FixedHealingCost[i].resourceToChange, out int sum);
            totalChanges[unitOnBatllBordInfo.FixedHealingCost[i].resourceToChange] = sum + unitOnBatllBordInfo.FixedHealingCost[i].changesQuantity;
        }
        for (int i = 0; i < unitOnBatllBordInfo.HealingCostPerDefPoint.Count; i++)
        {
            totalChanges.TryGetValue(unitOnBatllBordInfo.HealingCostPerDefPoint[i].resourceToChange, out int sum);
            totalChanges[unitOnBatllBordInfo.HealingCostPerDefPoint[i].resourceToChange] = sum + (int)CurrentDefPointsLost * unitOnBatllBordInfo.HealingCostPerDefPoint[i].changesQuantity;
        }
        foreach (KeyValuePair<E_Resource, int> change in totalChanges)
        {
            // Mirrors HealFromMenu: healing is refused if any resource would go below zero after
            // all its changes are applied.
            if (country.Resources[change.Key] + change.Value < 0)
            {
                return false;
            }
        }
        return true;
        
    }
    /// <summary>
    /// Take action points according to unit.
    /// </summary>
    public void ApplyAbilitysChangeForArmyActionPoints(int abilityIndex)
    {
        // Adds the ability's ActionPointsChange to the pool of the team whose turn it is.
        battleManager.currentTurnTeam.ActionPoints += GetUnitInfo().Abilities[abilityIndex].ActionPointsChange;
    }

    public virtual void AutoTurn()
    {
        // The base AI always uses the basic attack on a random target and needs at least one
        // target in the list.
        List<UnitOnBattleboard> targets = GetPossibleTargets(0);
        int randomTargetIndex = UnityEngine.Random.Range(0, targets.Count);
        battleManager.AutoTurn(0, targets[randomTargetIndex]);
    }
    public bool CheckIfActionPointsEnough(int abilityIndex)
    {
        // Enough when the pool stays at zero or above after the change: with a pool of 2 and a
        // change of -3 the sum is -1, so it is false.
        if (battleManager.currentTurnTeam.ActionPoints + GetUnitInfo().Abilities[abilityIndex].ActionPointsChange >= 0)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Checks room for summoned units.
    /// </summary>
    public int CheckAllUnoccupiedPlacementSpots(Team team)
    {
        // Counts the empty placement points, giving how many units could still be placed.
        int placementIndex = 0;
        for (int i = 0; i < team.placementPoints.Count; i++)
        {
            if(team.placementPoints[i].unitOnBattleboard == null)
            {
                placementIndex++;
            }
        }
        return placementIndex;
    }

    /// <summary>
    /// Checks if person has resources to perform an action.
    /// </summary>
    /// <param name="abilityIndex">Ability point</param>
    /// <returns>if unit can use an ability - TRUE. FALSE - if either no resources or ability shut by other unit.</returns>
    public bool CheckAbilityAvailability(int abilityIndex)
    {
        // Both checks must pass: the team can afford the ability, and no override blocks it.
        if(CheckIfActionPointsEnough(abilityIndex) && !CheckAbilityInavailabilityOverride(abilityIndex))
        {
            return true;
        }
        return false;
    }

    protected UnitOnBattleboard FindSpecificCharacterOnBatlleboard(GameId specificUnit, List<UnitOnBattleboard> searcingList)
    {
        for (int i = 0; i < searcingList.Count; i++)
        {
            // Matches by DefinitionId and returns the first hit in list order, or null when none
            // matches.
            if (searcingList[i].unit.DefinitionId == specificUnit)
            {
                return searcingList[i];
            }
        }
        return null;
    }

    protected UnitOnBattleboard FindSpecificFriendlyCharacterOnBattleboard(GameId specificUnit)
    {
        return FindSpecificCharacterOnBatlleboard(specificUnit, GetAllAliveFriendlies());
    }

    protected UnitOnBattleboard FindSpecificEnemyCharacterOnBattleboard(GameId specificUnit)
    {
        return FindSpecificCharacterOnBatlleboard(specificUnit, GetAllAliveEnemies());
    }

    protected List<UnitOnBattleboard> FindSpecificUnitsOnBattleboard(GameId specificUnit, List<UnitOnBattleboard>searcingList)
    {
        List<UnitOnBattleboard> foundUnits = new List<UnitOnBattleboard>();
        for(int i = 0; i < searcingList.Count; i++)
        {
            if(searcingList[i].unit.DefinitionId == specificUnit)
            {
                foundUnits.Add(searcingList[i]);
            }
        }
        return foundUnits;
    }

    protected List<UnitOnBattleboard> FindSpecificFriendlyUnitsOnBattleboard(GameId specificUnit)
    {
        return FindSpecificUnitsOnBattleboard(specificUnit, GetAllAliveFriendlies());
    }

    protected List<UnitOnBattleboard> FindSpecificEnemyUnitsOnBattleboard(GameId specificUnit)
    {
        return FindSpecificUnitsOnBattleboard(specificUnit, GetAllAliveEnemies());
    }
    /// <summary>
    /// Calculates income per turn depending on a type of resource asked.
    /// </summary>
    public int GetIncomePerTurns(E_Resource resourceIncomeToCheck, DistrictInfo districtInfo)
    {
        // Only the first entry for the resource counts. A resource not listed gives 0.
        for(int i = 0; i < GetUnitInfo().ResourseChangesEveryTurnOnRegionAssign.Count; i++)
        {
            if(GetUnitInfo().ResourseChangesEveryTurnOnRegionAssign[i].resourceToChange == resourceIncomeToCheck)
            {
                return GetUnitInfo().ResourseChangesEveryTurnOnRegionAssign[i].changesQuantity;
            }
        }
        return 0;
    }

    private float GetActiveItemBonus(Func<ItemDefinition, float> selector)
    {
        // Without a ResourcesManager no item definitions can be resolved, so every bonus is zero.
        if (ResourcesManager.Instance == null)
        {
            return 0.0f;
        }

        float bonus = 0.0f;
        var entries = Inventory.Entries;
        for (int i = 0; i < entries.Count; i++)
        {
            InventoryEntry entry = entries[i];
            // Items whose id has no definition are skipped rather than failing the whole sum.
            if (!ResourcesManager.Instance.TryGetItemDefinition(entry.ItemId, out ItemDefinition definition))
            {
                continue;
            }

            // Stackable items scale with quantity: a +2 damage item held 3 times gives 6 if
            // stackable and 2 otherwise.
            int multiplier = definition.effectsCanBeStacked ? entry.Quantity : 1;
            bonus += selector(definition) * multiplier;
        }

        return bonus;
    }

    private bool HasActiveItemEffect(Func<ItemDefinition, bool> predicate)
    {
        if (ResourcesManager.Instance == null)
        {
            return false;
        }

        var entries = Inventory.Entries;
        for (int i = 0; i < entries.Count; i++)
        {
            // Stops at the first item whose definition matches; quantity plays no part.
            if (ResourcesManager.Instance.TryGetItemDefinition(entries[i].ItemId, out ItemDefinition definition)
                && predicate(definition))
            {
                return true;
            }
        }

        return false;
    }
}
