/*
 * Effect that deals a fixed damage amount to every target resolved by the base class. The amount
 * can optionally be adjusted by the caster's damage calculation, and the configured raw amount can
 * be published as a named description value.
 */
using System;
using System.Collections.Generic;
using Outdated.Actions;
using UnityEngine;

[Serializable]
public sealed class DamageEffect : AbilityEffect
{
    [SerializeField] private float damageAmount;
    [SerializeField] private bool applyDamageBonuses = true;
    [SerializeField] private bool publishDescriptionValue = true;
    [SerializeField] private string descriptionValueName = "damage";

    public float DamageAmount { get => damageAmount; set => damageAmount = value; }
    public bool ApplyDamageBonuses { get => applyDamageBonuses; set => applyDamageBonuses = value; }
    public bool PublishDescriptionValue { get => publishDescriptionValue; set => publishDescriptionValue = value; }
    public string DescriptionValueName { get => descriptionValueName; set => descriptionValueName = value; }

    public override void Execute(AbilityExecutionContext context)
    {
        var targets = ResolveTargets(context);
        // With bonuses on, the caster's calculation decides the amount. With bonuses off, negative
        // amounts are floored, so -5 becomes 0.
        var amount = applyDamageBonuses
            ? context.CasterUnit.CalculateConfiguredDamage(damageAmount)
            : Mathf.Max(0f, damageAmount);

        // Every resolved target receives the same computed amount.
        for (var i = 0; i < targets.Count; i++)
        {
            targets[i].RecieveDamage(amount, context.Caster, true);
        }
    }

    public override void CollectDescriptionValues(List<string_T_mapper<float>> values)
    {
        // Publishes the configured base amount, not the bonus-adjusted amount that Execute deals.
        AddDescriptionValue(values, publishDescriptionValue, descriptionValueName, damageAmount);
    }

    public override void Validate(List<string> errors, int abilityIndex, int effectIndex)
    {
        // Runs the base random-target-count check first, so the errors for this effect stay in one
        // place.
        base.Validate(errors, abilityIndex, effectIndex);

        if (damageAmount < 0f)
        {
            errors.Add(
                $"Ability {abilityIndex}, effect {effectIndex}: damage amount cannot be negative.");
        }

        if (publishDescriptionValue && string.IsNullOrWhiteSpace(descriptionValueName))
        {
            errors.Add(
                $"Ability {abilityIndex}, effect {effectIndex}: published damage value needs a name.");
        }
    }
}
