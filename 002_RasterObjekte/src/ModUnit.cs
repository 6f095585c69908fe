/*
 * Battle behaviour for mod heroes: when the unit's info is a ModUnitInfo with a runtime ability at
 * the given index, targeting, effect application and automatic turns follow that ability's effect
 * type and amount; otherwise each method defers to Unit. Runtime abilities pair with
 * GetUnitInfo().Abilities by index, and the paired Ability's flags decide whether teammates,
 * enemies and self may be targeted.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ModUnit : Unit
{
    public override List<UnitOnBattleboard> GetPossibleTargets(int abilityIndex)
    {
        ModRuntimeAbilityData ability = GetRuntimeAbility(abilityIndex);
        if (ability == null)
            return base.GetPossibleTargets(abilityIndex);

        // The Ability at the same index supplies the targeting flags.
        Ability source = GetUnitInfo().Abilities[abilityIndex];
        List<UnitOnBattleboard> targets = new List<UnitOnBattleboard>();

        switch (ability.EffectType)
        {
            case ModAbilityEffectType.HealDefenseSingleAlly:
                if (source.AllowEffectOnTeammates)
                    targets.AddRange(GetAllAliveFriendlies());
                break;
            case ModAbilityEffectType.ShieldSingleAlly:
                if (source.AllowEffectOnTeammates)
                    targets.AddRange(GetAllAliveFriendlies());

                targets.RemoveAll(target => target.IsShielded);
                break;
            case ModAbilityEffectType.ShieldRandomAlly:
                // Only the acting unit is listed, and only while some living ally lacks a shield;
                // the ally actually shielded is chosen at random in ApplyRandomShield.
                List<UnitOnBattleboard> shieldTargets = GetAllAliveFriendlies();
                shieldTargets.RemoveAll(target => target.IsShielded);

                if (shieldTargets.Count > 0)
                    targets.Add(BattleManager.GetCurrentUnit());
                break;
            case ModAbilityEffectType.DamageDefenseSingleEnemy:
            default:
                if (source.AllowEffectOnEnemies)
                    targets.AddRange(GetAllAliveEnemies());
                break;
        }

        // Runs after the per-type lists, so it also applies to the ShieldRandomAlly entry.
        if (!source.AllowEffectOnSelf)
        {
            UnitOnBattleboard self = BattleManager.GetCurrentUnit();
            targets.Remove(self);
        }

        // Heals keep only damaged targets, e.g. three allies with one damaged leave a single
        // target.
        if (ability.EffectType == ModAbilityEffectType.HealDefenseSingleAlly)
            targets.RemoveAll(target => !target.IsDamaged);

        return targets;
    }


    public override void ApplyAbility(int abilityIndex, UnitOnBattleboard target)
    {
        ModRuntimeAbilityData ability = GetRuntimeAbility(abilityIndex);
        if (ability == null)
        {
            // The base path returns here, so activation text and the action-point change run only
            // for runtime abilities.
            base.ApplyAbility(abilityIndex, target);
            return;
        }

        switch (ability.EffectType)
        {
            case ModAbilityEffectType.HealDefenseSingleAlly:
                target.RecieveHeal(ability.Amount, BattleManager.GetCurrentUnit(), true);
                break;
            case ModAbilityEffectType.ShieldSingleAlly:
                target.IsShielded = true;
                break;
            case ModAbilityEffectType.ShieldRandomAlly:
                ApplyRandomShield();
                break;
            case ModAbilityEffectType.DamageDefenseSingleEnemy:
            default:
                // Damage passes through GetAllDamageBonuses, while a heal uses Amount as given.
                target.RecieveDamage(GetAllDamageBonuses(ability.Amount), BattleManager.GetCurrentUnit(), true);
                break;
        }

        ShowActivationText(ability);
        ApplyAbilitysChangeForArmyActionPoints(abilityIndex);
    }

    /// <summary>
    /// Tries abilities in index order and takes the first usable one that has a target, picked at
    /// random: e.g. ability 0 unavailable and ability 1 with three targets uses ability 1 on one of
    /// indices 0 to 2. Falls back to base when none qualifies.
    /// </summary>
    public override void AutoTurn()
    {
        for (int i = 0; i < GetUnitInfo().Abilities.Count; i++)
        {
            if (!CheckAbilityAvailability(i))
                continue;

            List<UnitOnBattleboard> possibleTargets = GetPossibleTargets(i);
            if (possibleTargets == null || possibleTargets.Count == 0)
                continue;

            UnitOnBattleboard target = possibleTargets[UnityEngine.Random.Range(0, possibleTargets.Count)];
            BattleManager.AutoTurn(i, target);
            return;
        }

        base.AutoTurn();
    }

    private ModRuntimeAbilityData GetRuntimeAbility(int abilityIndex)
    {
        ModUnitInfo modUnitInfo = GetUnitInfo() as ModUnitInfo;
        return modUnitInfo == null ? null : modUnitInfo.GetRuntimeAbility(abilityIndex);
    }

    private void ApplyRandomShield()
    {
        List<UnitOnBattleboard> targets = GetAllAliveFriendlies();
        targets.RemoveAll(target => target.IsShielded);

        // When every living ally is already shielded, nothing changes.
        if (targets.Count == 0)
            return;

        targets[UnityEngine.Random.Range(0, targets.Count)].IsShielded = true;
    }


    private void ShowActivationText(ModRuntimeAbilityData ability)
    {
        string activationText = ability.ActivationText?.GetLocalizedString();
        if (string.IsNullOrEmpty(activationText))
            return;

        BattleManager.GetCurrentUnit().ShowEffectText(activationText, Color.white, E_Corner.middle);
    }
}
