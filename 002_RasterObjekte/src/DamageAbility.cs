/*
 * Ability with exactly one damage effect. A null deserialized effect is replaced with a new one,
 * and each call returns a new one-element array.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public sealed class DamageAbility : AbilityDefinitionSO
{
    [SerializeField] private DamageEffect effect = new DamageEffect();

    public DamageEffect Effect => effect ??= new DamageEffect();

    public override IReadOnlyList<AbilityEffect> GetEffects()
    {
        return new AbilityEffect[] { Effect };
    }
}
