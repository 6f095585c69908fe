/*
 * Gives a Unit all of its abilities from the AbilityDefinitionSO assets in its CharacterInfo's
 * NewAbilities list, looked up by index, instead of from hard-coded overrides. Targeting,
 * availability and execution each fetch the asset and give it an AbilityExecutionContext built
 * from this unit, the battle manager's current unit, an optional selected target, and the alive
 * friendly and enemy lists. AutoTurn collects every usable ability that has targets, picks one
 * weighted by its AIWeight, then picks a random target from it and hands the pair to the battle
 * manager. When the unit info is not a CharacterInfo, an error is logged and every lookup gives no
 * ability.
 */
using System.Collections.Generic;
using Outdated.Actions;
using Outdated.Characters;
using UnityEngine;

/// <summary>
/// Unit that resolves all behavior from scriptable ability assets.
/// </summary>
public class ScriptableCharacterUnit : Unit
{
    public override List<UnitOnBattleboard> GetPossibleTargets(int abilityIndex)
    {
        var ability = GetDefinition(abilityIndex);
        // A missing CharacterInfo or an out-of-range index gives an empty list rather than null,
        // so callers can check Count directly.
        return ability == null ? new List<UnitOnBattleboard>() : ability.GetPossibleTargets(CreateContext(null));
    }

    public override void ApplyAbility(int abilityIndex, UnitOnBattleboard target)
    {
        AbilityDefinitionSO ability = GetDefinition(abilityIndex);
        if (ability == null)
        {
            Debug.LogError($"Scriptable character ability {abilityIndex} is missing.");
            return;
        }

        // Action points are charged only after the asset has run. The base helper reads
        // ActionPointsChange from the unit info's Abilities list at the same index. A missing
        // ability returns early above and charges nothing.
        ability.Execute(CreateContext(target));
        ApplyAbilitysChangeForArmyActionPoints(abilityIndex);
    }

    public override void AutoTurn()
    {
        var availableAbilities = new List<AIAbilityCandidate>();
        int totalWeight = 0;
        CharacterInfo characterInfo = GetCharacterInfo();
        if (characterInfo == null)
        {
            return;
        }

        for (int abilityIndex = 0; abilityIndex < characterInfo.NewAbilities.Count; abilityIndex++)
        {
            var ability = characterInfo.NewAbilities[abilityIndex];
            // CheckAbilityAvailability tests action points and also the override below, which
            // already builds a target list once. Slots holding null are skipped, so candidate
            // indices can have gaps.
            if (ability == null || !CheckAbilityAvailability(abilityIndex))
            {
                continue;
            }

            var targets = GetPossibleTargets(abilityIndex);
            if (targets.Count == 0)
            {
                continue;
            }

            int weight = ability.AIWeight;
            // The target list is kept in the candidate, so GetPossibleTargets is not run again
            // after the choice is made.
            availableAbilities.Add(new AIAbilityCandidate(abilityIndex, weight, targets));
            totalWeight += weight;
        }

        if (availableAbilities.Count == 0)
        {
            return;
        }

        // When every weight is zero, for example two abilities each weighted 0, the first usable
        // ability in list order is taken.
        AIAbilityCandidate chosenAbility = totalWeight > 0
            ? SelectWeightedCandidate(availableAbilities, totalWeight)
            : availableAbilities[0];
        UnitOnBattleboard target = chosenAbility.Targets[UnityEngine.Random.Range(0, chosenAbility.Targets.Count)];
        battleManager.AutoTurn(chosenAbility.AbilityIndex, target);
    }

    public float CalculateConfiguredDamage(float baseDamage)
    {
        return GetAllDamageBonuses(baseDamage);
    }

    protected override bool CheckAbilityInavailabilityOverride(int abilityIndex)
    {
        var ability = GetDefinition(abilityIndex);
        // Makes an ability unavailable when its asset is missing or has no targets. The context is
        // built with no selected target because only the target list is needed here.
        return ability == null || ability.GetPossibleTargets(CreateContext(null)).Count == 0;
    }

    private AbilityExecutionContext CreateContext(UnitOnBattleboard selectedTarget)
    {
        // The caster is whatever unit the battle manager reports as current, not necessarily read
        // from this object.
        UnitOnBattleboard caster = battleManager.GetCurrentUnit();
        return new AbilityExecutionContext(this, caster, selectedTarget, GetAllAliveFriendlies(), GetAllAliveEnemies());
    }

    private CharacterInfo GetCharacterInfo()
    {
        // GetUnitInfo can return a UnitInfo of another type. The cast then yields null, and an
        // error is logged on every call that needs the ability list.
        var characterInfo = GetUnitInfo() as CharacterInfo;
        if (characterInfo == null)
        {
            Debug.LogError($"{DefinitionId} is using {nameof(ScriptableCharacterUnit)} without CharacterInfo.");
        }

        return characterInfo;
    }

    private AbilityDefinitionSO GetDefinition(int abilityIndex)
    {
        CharacterInfo characterInfo = GetCharacterInfo();
        return characterInfo == null || abilityIndex < 0 || abilityIndex >= characterInfo.NewAbilities.Count
            ? null
            : characterInfo.NewAbilities[abilityIndex];
    }

    private static AIAbilityCandidate SelectWeightedCandidate(List<AIAbilityCandidate> candidates, int totalWeight)
    {
        // Roulette selection: with weights 3 and 1 the total is 4 and Range gives 0 to 3. A draw
        // of 2 gives 2-3=-1, so the first is picked. A draw of 3 gives 0, then -1, so the second
        // is picked, which makes the first a 3 in 4 choice.
        int selectedValue = UnityEngine.Random.Range(0, totalWeight);
        for (int index = 0; index < candidates.Count; index++)
        {
            selectedValue -= candidates[index].Weight;
            if (selectedValue < 0)
            {
                return candidates[index];
            }
        }

        // Reached only if no subtraction drops the value below zero; the last candidate is then
        // returned.
        return candidates[^1];
    }

    /// <summary>
    /// Groups the ability index, its AI weight and its precomputed targets for one AutoTurn
    /// decision.
    /// </summary>
    private readonly struct AIAbilityCandidate
    {
        public int AbilityIndex { get; }
        public int Weight { get; }
        public List<UnitOnBattleboard> Targets { get; }

        public AIAbilityCandidate(int abilityIndex, int weight, List<UnitOnBattleboard> targets)
        {
            AbilityIndex = abilityIndex;
            Weight = weight;
            Targets = targets;
        }
    }
}
