/*
 * Heals the units an ability effect targets by a fixed amount from the caster, and offers that
 * amount for description text. ResolveTargets is overridden to give the base targeting a filter,
 * so Execute only sees units that the filter lets through.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Outdated.Actions
{
    [Serializable]
    public sealed class HealEffect : AbilityEffect
    {
        [SerializeField] private float healAmount;
        /// <summary>
        /// This flag is on by default, so heals skip units that are not damaged unless it is
        /// cleared.
        /// </summary>
        [SerializeField] private bool excludeFullDefenseTargets = true;
        [SerializeField] private bool publishDescriptionValue = true;
        [SerializeField] private string descriptionValueName = "heal";

        public float HealAmount
        {
            get => healAmount;
            set => healAmount = value;
        }

        public bool ExcludeFullDefenseTargets
        {
            get => excludeFullDefenseTargets;
            set => excludeFullDefenseTargets = value;
        }

        public bool PublishDescriptionValue
        {
            get => publishDescriptionValue;
            set => publishDescriptionValue = value;
        }

        public string DescriptionValueName
        {
            get => descriptionValueName;
            set => descriptionValueName = value;
        }

        public override void Execute(AbilityExecutionContext context)
        {
            List<UnitOnBattleboard> targets = ResolveTargets(context);

            for (int i = 0; i < targets.Count; i++) {
                // Every resolved unit gets the same amount. context.Caster is passed as the source
                // and may be null.
                targets[i].RecieveHeal(healAmount, context.Caster, true);
            }
        }

        public override void CollectDescriptionValues(
            List<string_T_mapper<float>> values)
        {
            // The publish flag is handed to the shared helper rather than being checked here.
            AbilityEffect.AddDescriptionValue(
                values,
                publishDescriptionValue,
                descriptionValueName,
                healAmount);
        }

        protected override List<UnitOnBattleboard> ResolveTargets(AbilityExecutionContext context)
        {
            return context.ResolveTargets(Target, RandomTargetCount, IncludeCaster,
                target => !excludeFullDefenseTargets || target.IsDamaged);
        }

        public override void Validate(List<string> errors, int abilityIndex, int effectIndex)
        {
            // Base checks run first, so their errors come before the heal-specific ones.
            base.Validate(errors, abilityIndex, effectIndex);
            if (healAmount < 0f) {
                errors.Add($"Ability {abilityIndex}, effect {effectIndex}: heal amount cannot be negative.");
            }

            if (publishDescriptionValue && string.IsNullOrWhiteSpace(descriptionValueName)) {
                errors.Add(
                    $"Ability {abilityIndex}, effect {effectIndex}: published heal value needs a name.");
            }
        }
    }
}
