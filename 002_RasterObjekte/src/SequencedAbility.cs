/*
 * Ability whose effects are an ordered list serialized by reference, so each entry can be any
 * AbilityEffect subclass, and entries may be null.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public sealed class SequencedAbility : AbilityDefinitionSO
{
    [SerializeReference]
    private List<AbilityEffect> effects = new List<AbilityEffect>();

    public List<AbilityEffect> Effects => effects ??= new List<AbilityEffect>();

    public override IReadOnlyList<AbilityEffect> GetEffects()
    {
        // Returns the live list, so changes through Effects change what later calls see.
        return Effects;
    }
}
