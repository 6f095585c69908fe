/*
 * Ability with exactly one heal effect. A null deserialized effect is replaced with a new one, and
 * each call returns a new one-element array.
 */
using System;
using System.Collections.Generic;
using Outdated.Actions;
using UnityEngine;

[Serializable]
public sealed class HealAbility : AbilityDefinitionSO
{
    [SerializeField] private HealEffect effect = new HealEffect();

    public HealEffect Effect => effect ??= new HealEffect();

    public override IReadOnlyList<AbilityEffect> GetEffects()
    {
        return new AbilityEffect[] { Effect };
    }
}
