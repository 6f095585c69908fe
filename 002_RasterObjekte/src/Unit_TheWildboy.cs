/*
 * Defines a battle unit with three abilities: a basic attack whose damage comes from the first
 * matching ability condition, a heal on damaged animal-tagged units that may also win over or
 * freeze an enemy target, and a summon that fills empty placement points of the current turn's
 * team with temporary wolves. Target lists, availability checks and AI usage chances all use the
 * same helpers, which inspect alive friendlies, alive enemies and the team's placement points.
 * Damage from wolf attackers is reduced before the base damage handling runs. ApplyAbility
 * dispatches by index and then always calls the army action-point update.
 */
#region

using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Localization;

#endregion

public class Unit_TheWildboy : Unit
{
    /// <summary>
    /// Tag looked up in a unit's info to decide whether it counts as an animal for ability 1.
    /// </summary>
    private static readonly GameId AnimalTagId = new GameId("core.tag.character.animal");

    public override List<UnitOnBattleboard> GetPossibleTargets(int abilityIndex)
    {
        switch (abilityIndex)
        {
            case 0: return GetPossibleTargetsForBasicAttack();
            case 1: return GetPossibleTargetsForAbility1();
            case 2: return GetPossibleTargetsForAbility2();
            // Indices outside 0–2 yield null rather than an empty list, so callers must handle
            // null.
            default: return null;
        }
    }

    public override DamageReport RecieveDamage(float damage, UnitOnBattleboard damageDealer, UnitOnBattleboard unitOnBattleboardDamageReciever)
    {
        if (damageDealer.unit is Unit_AWolf)
        {
            // A 20% reduction, so 50 damage from a wolf becomes 40 before the base handling runs.
            damage -= damage * 0.2f;
            unitOnBattleboardDamageReciever.ShowEffectText(new LocalizedString("Names_and_Terms", "Tight skin").GetLocalizedString(), Color.green, E_Corner.middle);
            return base.RecieveDamage(damage, damageDealer, unitOnBattleboardDamageReciever);
        }

        return base.RecieveDamage(damage, damageDealer, unitOnBattleboardDamageReciever);
    }

    public List<UnitOnBattleboard> GetPossibleTargetsForAbility1()
    {
        List<UnitOnBattleboard> possibleTargets = new List<UnitOnBattleboard>();
        // Both teams contribute, so the heal can reach damaged animals on either side.
        possibleTargets.AddRange(GetAllAnimalsInTeam(battleManager.currentTurnTeam));
        possibleTargets.AddRange(GetAllAnimalsInTeam(battleManager.currentTurnTeam.enemyTeam));

        return possibleTargets;
    }

    private List<UnitOnBattleboard> GetAllAnimalsInTeam(Team team)
    {
        List<UnitOnBattleboard> animals = new List<UnitOnBattleboard>();
        // Any team other than the current turn team reads the alive enemies, so the argument only
        // chooses between these two lists.
        List<UnitOnBattleboard> unitsToCheck = team == battleManager.currentTurnTeam ? GetAllAliveFriendlies() : GetAllAliveEnemies();

        for (int i = 0; i < unitsToCheck.Count; i++)
        {
            if (IsDamagedAnimal(unitsToCheck[i]))
                animals.Add(unitsToCheck[i]);
        }

        return animals;
    }

    private static bool IsDamagedAnimal(UnitOnBattleboard unit)
    {
        // Both conditions are required: undamaged animals and damaged non-animals are excluded.
        return unit.IsDamaged && unit.unit.GetUnitInfo().CheckTag(AnimalTagId, null);
    }


    public List<UnitOnBattleboard> GetPossibleTargetsForAbility2()
    {
        // Ability 2 targets only the acting unit itself.
        return new List<UnitOnBattleboard> { battleManager.GetCurrentUnit() };
    }

    public override void ApplyAbility(int abilityIndex, UnitOnBattleboard target)
    {
        switch (abilityIndex)
        {
            case 0: ApplyAbility0(target); break;
            case 1: ApplyAbility1(target); break;
            case 2: ApplyAbility2(); break;
        }

        // Runs after every branch, including unknown indices that applied nothing.
        ApplyAbilitysChangeForArmyActionPoints(abilityIndex);
    }

    public void ApplyAbility0(UnitOnBattleboard target)
    {
        Ability ability = GetUnitInfo().Abilities[0];

        // Conditions are tried in order; the first whose character check passes supplies the
        // damage from its first description variable, and the rest are skipped.
        for (int i = 0; i < ability.AbilityConditions.Count; i++)
        {
            if (ability.AbilityConditions[i].CheckCharacter(target))
            {
                target.RecieveDamage(GetAllDamageBonuses(ability.AbilityConditions[i].DescriptionVariables[0].variable), battleManager.GetCurrentUnit(), true);
                return;
            }
        }

        // With no matching condition, the first condition's value serves as a fallback; this guard
        // avoids index errors when that data is missing, logging and dealing no damage instead.
        if (ability.AbilityConditions.Count == 0 || ability.AbilityConditions[0].DescriptionVariables.Count == 0)
        {
            Debug.LogWarning("The Wild Boy ability 0 has no fallback damage data for target " + target.unit.GetUnitInfo().UnitName + ".");
            return;
        }

        target.RecieveDamage(GetAllDamageBonuses(ability.AbilityConditions[0].DescriptionVariables[0].variable), battleManager.GetCurrentUnit(), true);
    }

    public void ApplyAbility1(UnitOnBattleboard target)
    {
        // The heal lands on every target before any enemy-only effect is tried.
        target.RecieveHeal(GetUnitInfoVariable(1, 0), battleManager.GetCurrentUnit(), true);

        if (target.team != battleManager.currentTurnTeam)
        {
            // Conversion needs a free placement spot on the own team plus a roll using variable 1;
            // otherwise a separate roll with variable 2 may freeze the target. Friendly targets
            // skip both.
            if (CheckAllUnoccupiedPlacementSpots(battleManager.currentTurnTeam) > 0 &&
                Leader.MakeProbabilityWeightedDecision((int)GetUnitInfoVariable(1, 1)))
            {
                // The unit is removed from the enemy country's records, marked free and added to
                // the current army before its battleboard instance is destroyed and respawned on
                // the first empty placement point.
                target.unit.GetUnitInfo().DeleteUnit(battleManager.currentTurnTeam.enemyTeam.country, target.unit, false, false);
                target.unit.IsFreeUnit = true;
                battleManager.currentTurnTeam.country.Army.Units.Add(target.unit);

                target.DestroyDuringOngoingBattle();
                for (int i = 0; i < battleManager.currentTurnTeam.placementPoints.Count; i++)
                {
                    if (battleManager.currentTurnTeam.placementPoints[i].unitOnBattleboard == null)
                    {
                        battleManager.SpawnDuringBattle(battleManager.currentTurnTeam, target.unit, battleManager.currentTurnTeam.placementPoints[i]);
                        battleManager.currentTurnTeam.placementPoints[i].unitOnBattleboard.ShowEffectText(
                            new LocalizedString("Names_and_Terms", "Switching sides").GetLocalizedString(), Color.blue, E_Corner.topRight);
                        return;
                    }
                }
            }
            else if (Leader.MakeProbabilityWeightedDecision((int)GetUnitInfoVariable(1, 2)))
            {
                target.IsFreezed = true;
            }
        }
    }

    public void ApplyAbility2()
    {
        // Variable 0 of ability 2 is the wolf count; with 2 and empty points at indices 1 and 3 of
        // 4, two wolves spawn and the method returns.
        int spawnedAnimals = (int)GetUnitInfoVariable(2, 0);

        for (int i = 0; i < battleManager.currentTurnTeam.placementPoints.Count; i++)
        {
            if (battleManager.currentTurnTeam.placementPoints[i].unitOnBattleboard == null)
            {
                spawnedAnimals--;
                Unit unit = ResourcesManager.Instance.CreateUnit(CoreUnitIds.Wolf);
                // Wolves are flagged temporary and added to the army before spawning.
                unit.IsTemporaryUnit = true;
                battleManager.currentTurnTeam.country.Army.Units.Add(unit);
                battleManager.SpawnDuringBattle(battleManager.currentTurnTeam, unit, battleManager.currentTurnTeam.placementPoints[i]);
            }
            // Checked after every point, occupied or not; if points run out first, the loop ends
            // and the fallback message is logged.
            if (spawnedAnimals == 0)
            {
                Debug.Log("Всех Волков разместили.");
                return;
            }
        }

        Debug.Log("Места для размещения Волков закончились.");
    }

    protected override bool CheckAbilityInavailabilityOverride(int abilityIndex)
    {
        switch (abilityIndex)
        {
            case 0: return base.CheckAbilityInavailabilityOverride(abilityIndex);
            // Unavailable when neither side has a damaged animal.
            case 1: return GetPossibleTargetsForAbility1().Count == 0;
            // Unavailable exactly when the usage chance is zero, which for ability 2 means no
            // empty placement point.
            case 2: if (CheckAbilityUsageChance(abilityIndex) == 0) return true; return false;
            default: return false;
        }
    }

    protected override int CheckAbilityUsageChance(int abilityIndex, int maxChance = 100)
    {
        switch (abilityIndex)
        {
            case 0: return 100;
            case 1:
                {
                    int chance = 0;
                    List<UnitOnBattleboard> friends = GetAllAliveFriendlies();
                    for (int i = 0; i < friends.Count; i++)
                    {
                        if (IsDamagedAnimal(friends[i]))
                            chance = maxChance / 50;
                    }

                    List<UnitOnBattleboard> enemies = GetAllAliveEnemies();
                    for (int i = 0; i < enemies.Count; i++)
                    {
                        if (IsDamagedAnimal(enemies[i]))
                            chance = maxChance;
                    }

                    return Math.Min(maxChance, chance);
                }
            case 2:
                {
                    int emptyPlaces = 0;
                    for (int i = 0; i < battleManager.currentTurnTeam.placementPoints.Count; i++)
                    {
                        if (battleManager.currentTurnTeam.placementPoints[i].unitOnBattleboard == null)
                            emptyPlaces++;
                    }

                    // Each empty point adds 25: three give 75, four or more are capped at
                    // maxChance.
                    return Math.Min(maxChance, emptyPlaces * 25);
                }
            default: return 0;
        }
    }

    public override void AutoTurn()
    {
        base.AutoTurn();
    }
}
