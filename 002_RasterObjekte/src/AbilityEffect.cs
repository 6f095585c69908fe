/*
 * Base for a single ability effect: it holds how targets are chosen (target kind, random count,
 * whether to include the caster) and resolves them through the execution context. By default an
 * effect can execute when at least one target resolves. Subclasses implement Execute and can
 * publish named numeric values for descriptions.
 */
using System;
using System.Collections.Generic;
using Outdated.Actions;
using UnityEngine;

[Serializable]
public abstract class AbilityEffect
{
    [SerializeField] private AbilityEffectTarget target;
    [SerializeField, Min(1)] private int randomTargetCount = 1;
    [SerializeField] private bool includeCaster;

    public AbilityEffectTarget Target
    {
        get => target;
        set => target = value;
    }

    /// <summary>
    /// Clamps to at least 1 on read and write, so a serialized 0 resolves one random target;
    /// Validate still reports the raw value.
    /// </summary>
    public int RandomTargetCount
    {
        get => Mathf.Max(1, randomTargetCount);
        set => randomTargetCount = Mathf.Max(1, value);
    }

    public bool IncludeCaster
    {
        get => includeCaster;
        set => includeCaster = value;
    }

    public virtual bool CanExecute(AbilityExecutionContext context)
    {
        return ResolveTargets(context).Count > 0;
    }

    public abstract void Execute(AbilityExecutionContext context);

    public virtual void CollectDescriptionValues(List<string_T_mapper<float>> values)
    {
    }

    public virtual void Validate(List<string> errors, int abilityIndex, int effectIndex)
    {
        if (target == AbilityEffectTarget.RandomAllies || target == AbilityEffectTarget.RandomEnemies)
        {
            if (randomTargetCount < 1)
            {
                errors.Add(
                    $"Ability {abilityIndex}, effect {effectIndex}: random target count must be at least one.");
            }
        }
    }

    /// <summary>
    /// Forwards the effect's own settings to the context. Subclasses can override this to change
    /// how targets are chosen, and the base CanExecute uses it too.
    /// </summary>
    protected virtual List<UnitOnBattleboard> ResolveTargets(AbilityExecutionContext context)
    {
        return context.ResolveTargets(target, RandomTargetCount, includeCaster, null);
    }

    /// <summary>
    /// Skips the value when publishing is off or the name is blank. Otherwise the name is trimmed,
    /// so " damage " is stored as "damage".
    /// </summary>
    protected static void AddDescriptionValue(
        List<string_T_mapper<float>> values,
        bool publish,
        string valueName,
        float value)
    {
        if (!publish || string.IsNullOrWhiteSpace(valueName))
        {
            return;
        }

        values.Add(new string_T_mapper<float>
        {
            stringVar = valueName.Trim(),
            variable = value
        });
    }
}
