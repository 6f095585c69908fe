/*
 * Defines an ability as an ordered list of effects that each subclass supplies through GetEffects,
 * along with presentation data, an AI weight and a target filter. Targeting asks the filter for
 * candidates and keeps only those the effects could act on. Execute runs every non-null effect in
 * list order and does not call CanExecute itself. GetCompatibilityView copies the presentation
 * fields and the values published by effects into a cached Ability object, with the mini preview
 * value moved to the front. Validate appends readable error strings instead of throwing; it covers
 * the filter, each effect, the automatic-or-manual targeting rule and the description value names.
 */
using System;
using System.Collections.Generic;
using Outdated.Actions;
using UnityEngine;
using UnityEngine.Localization;
using UnityEngine.Serialization;

[Serializable]
public abstract class AbilityDefinitionSO
{
    [Header("Presentation")]
    [SerializeField] private Sprite icon;
    [SerializeField] private LocalizedString abilityName;
    [SerializeField] private LocalizedString abilityDescription;
    [SerializeField] private List<LocalizedAudioHolder> abilityAudioLines = new List<LocalizedAudioHolder>();

    /// <summary>
    /// FormerlySerializedAs lets Unity load values that assets saved under the older field name, so
    /// renaming the field does not reset existing data.
    /// </summary>
    [SerializeField, FormerlySerializedAs("overideAbilityIconHintText")]
    private bool overrideMiniPreviewText;

    [SerializeField, FormerlySerializedAs("overidedAbilityIconHintText")]
    private string overriddenMiniPreviewText;
    [SerializeField] private string miniPreviewValueName;

    [Header("Runtime")]
    [SerializeField] private int actionPointsChange;
    [SerializeField, Min(0)] private int aiWeight = 100;
    [SerializeField] private AbilityTargetFilter targetFilter = new AbilityTargetFilter();

    /// <summary>
    /// Not serialized, so it starts null after loading; GetCompatibilityView creates it on first
    /// use and refills the same instance on every later call.
    /// </summary>
    [NonSerialized] private Ability compatibilityView;

    public Sprite Icon { get => icon; set => icon = value; }
    public LocalizedString AbilityName => abilityName;
    public LocalizedString AbilityDescription => abilityDescription;
    public int ActionPointsChange { get => actionPointsChange; set => actionPointsChange = value; }
    /// <summary>
    /// Clamps on both read and write, so a serialized value of -5 reads as 0. Validate checks the
    /// raw field, so it can still report that -5.
    /// </summary>
    public int AIWeight { get => Mathf.Max(0, aiWeight); set => aiWeight = Mathf.Max(0, value); }
    public AbilityTargetFilter TargetFilter
    {
        // If the serialized filter is null, this getter creates a new default filter. Callers of
        // the property therefore never see null, while Validate reads the field directly to report
        // a missing filter.
        get => targetFilter ??= new AbilityTargetFilter();
        set => targetFilter = value;
    }
    public bool OverrideMiniPreviewText { get => overrideMiniPreviewText; set => overrideMiniPreviewText = value; }
    public string OverriddenMiniPreviewText { get => overriddenMiniPreviewText; set => overriddenMiniPreviewText = value; }
    public string MiniPreviewValueName { get => miniPreviewValueName; set => miniPreviewValueName = value; }

    /// <summary>
    /// The returned list may contain null entries; every loop below skips them.
    /// </summary>
    public abstract IReadOnlyList<AbilityEffect> GetEffects();

    /// <summary>
    /// For automatic filters, each candidate is tested with the same no-target context, so the
    /// result is all-or-nothing: either every candidate is kept or the list ends up empty. For
    /// manual filters, each candidate is set as the selected target and checked on its own.
    /// </summary>
    public List<UnitOnBattleboard> GetPossibleTargets(AbilityExecutionContext context)
    {
        var candidates = TargetFilter.GetCandidates(context);
        if (TargetFilter.IsAutomatic)
        {
            candidates.RemoveAll(_ => !CanExecute(context.WithSelectedTarget(null)));
            return candidates;
        }

        // Example: with candidates A and B, if only A passes the filter and lets a Selected Target
        // effect execute, the method returns [A].
        candidates.RemoveAll(candidate => !CanUseSelectedTarget(context.WithSelectedTarget(candidate)));

        return candidates;
    }

    /// <summary>
    /// Returns the same Ability instance on every call but re-initializes it each time, so edits to
    /// this definition show up on the next call.
    /// </summary>
    public Ability GetCompatibilityView()
    {
        if (compatibilityView == null)
        {
            compatibilityView = new Ability();
        }

        var descriptionValues = CollectDescriptionValues();
        MovePreviewValueFirst(descriptionValues);
        GetPresentationTargets(out var presentsSelf, out var presentsAllies, out var presentsEnemies);

        compatibilityView
            .InitializeScriptableDefinition(abilityName,
                abilityDescription,
                icon,
                actionPointsChange,
                overrideMiniPreviewText || string.IsNullOrWhiteSpace(miniPreviewValueName),
                overriddenMiniPreviewText,
                presentsSelf,
                presentsAllies,
                presentsEnemies,
                descriptionValues,
                abilityAudioLines);

        return compatibilityView;
    }

    /// <summary>
    /// Returns true as soon as one non-null effect can execute. An empty list, or one holding only
    /// nulls, gives false.
    /// </summary>
    public virtual bool CanExecute(AbilityExecutionContext context)
    {
        var effects = GetEffects();

        for (var i = 0; i < effects.Count; i++)
        {
            if (effects[i] != null && effects[i].CanExecute(context))
            {
                return true;
            }
        }

        return false;
    }

    public virtual void Execute(AbilityExecutionContext context)
    {
        var effects = GetEffects();

        for (var i = 0; i < effects.Count; i++)
        {
            var effect = effects[i];

            if (effect != null)
            {
                effect.Execute(context);
            }
        }
    }

    /// <summary>
    /// Checks run in a fixed order. An empty or null effect list returns early, which skips the
    /// target-combination and description-value checks.
    /// </summary>
    public virtual void Validate(List<string> errors, int abilityIndex)
    {
        var location = $"Ability {abilityIndex}";

        if (abilityDescription == null || abilityDescription.IsEmpty)
        {
            errors.Add($"{location}: description is required.");
        }

        if (aiWeight < 0)
        {
            errors.Add($"{location}: AI weight cannot be negative.");
        }

        if (targetFilter == null)
        {
            errors.Add($"{location}: selection filter is missing.");
        }
        else
        {
            targetFilter.Validate(errors, location);
        }

        var effects = GetEffects();

        if (effects == null || effects.Count == 0)
        {
            errors.Add($"{location}: at least one effect is required.");
            return;
        }

        var hasUsableEffect = false;

        for (var i = 0; i < effects.Count; i++)
        {
            var effect = effects[i];

            if (effect == null)
            {
                errors.Add($"{location}, effect {i}: definition is missing.");
                continue;
            }

            hasUsableEffect = true;
            effect.Validate(errors, abilityIndex, i);
        }

        // False only when every entry in a non-empty list was null.
        if (!hasUsableEffect)
        {
            errors.Add($"{location}: at least one non-null effect is required.");
        }

        ValidateTargetCombination(errors, abilityIndex, effects);
        ValidateDescriptionValues(errors, abilityIndex);
    }

    /// <summary>
    /// The filter must accept the selected target first. After that, any Selected Target effect
    /// that can execute is enough. If the ability has no such effects, the result falls back to
    /// CanExecute. If it has some but none can execute, the result is false.
    /// </summary>
    private bool CanUseSelectedTarget(AbilityExecutionContext context)
    {
        if (!TargetFilter.Accepts(context, context.SelectedTarget))
        {
            return false;
        }

        var effects = GetEffects();
        var hasSelectedEffect = false;

        for (var i = 0; i < effects.Count; i++)
        {
            var effect = effects[i];

            if (effect == null || effect.Target != AbilityEffectTarget.SelectedAbilityTarget)
            {
                continue;
            }

            hasSelectedEffect = true;

            if (effect.CanExecute(context))
            {
                return true;
            }
        }

        // Example: effects [Caster heal] give no selected effect, so the result is
        // CanExecute(context). Effects [Selected damage that cannot execute, Caster heal] give
        // false, even if the heal could run.
        return !hasSelectedEffect && CanExecute(context);
    }

    /// <summary>
    /// Values are appended in effect order, so the order of the effects decides the order of the
    /// published values.
    /// </summary>
    private List<string_T_mapper<float>> CollectDescriptionValues()
    {
        var result = new List<string_T_mapper<float>>();
        var effects = GetEffects();

        for (var i = 0; i < effects.Count; i++)
        {
            effects[i]?.CollectDescriptionValues(result);
        }

        return result;
    }

    /// <summary>
    /// Example: with values [a, damage, b] and the preview name "damage", the list becomes [damage,
    /// a, b]. An index of -1 (not found) or 0 (already first) leaves the list unchanged. Names are
    /// compared by exact string equality.
    /// </summary>
    private void MovePreviewValueFirst(List<string_T_mapper<float>> values)
    {
        if (overrideMiniPreviewText || string.IsNullOrWhiteSpace(miniPreviewValueName))
        {
            return;
        }

        var index = values.FindIndex(value => value.stringVar == miniPreviewValueName);

        if (index <= 0)
        {
            return;
        }

        var selected = values[index];
        values.RemoveAt(index);
        values.Insert(0, selected);
    }

    /// <summary>
    /// Manual filters report the filter's own flags. Automatic abilities instead rebuild the flags
    /// from their effects: Caster sets self, ally targets set allies (and self if the effect
    /// includes the caster), and enemy targets set enemies. Any other target type sets nothing.
    /// </summary>
    private void GetPresentationTargets(out bool self, out bool allies, out bool enemies)
    {
        TargetFilter.GetPresentationTargets(out self, out allies, out enemies);

        if (!TargetFilter.IsAutomatic)
        {
            return;
        }

        self = false;
        allies = false;
        enemies = false;
        var effects = GetEffects();

        for (var i = 0; i < effects.Count; i++)
        {
            var effect = effects[i];

            if (effect == null)
            {
                continue;
            }

            switch (effect.Target)
            {
                case AbilityEffectTarget.Caster:
                    self = true;
                    break;
                case AbilityEffectTarget.AllAllies:
                case AbilityEffectTarget.RandomAllies:
                    allies = true;
                    self |= effect.IncludeCaster;
                    break;
                case AbilityEffectTarget.AllEnemies:
                case AbilityEffectTarget.RandomEnemies:
                    enemies = true;
                    break;
            }
        }
    }

    /// <summary>
    /// Enforces that automatic abilities have no Selected Target effect and that manual abilities
    /// have at least one. Otherwise a manual ability could accept a selection that no effect uses.
    /// </summary>
    private void ValidateTargetCombination(List<string> errors, int abilityIndex,
        IReadOnlyList<AbilityEffect> effects)
    {
        var hasSelectedEffect = false;

        for (var i = 0; i < effects.Count; i++)
        {
            hasSelectedEffect |= effects[i] != null && effects[i].Target == AbilityEffectTarget.SelectedAbilityTarget;
        }

        if (TargetFilter.IsAutomatic && hasSelectedEffect)
        {
            errors.Add(
                $"Ability {abilityIndex}: automatic abilities cannot contain Selected Target effects.");
        }

        if (!TargetFilter.IsAutomatic && !hasSelectedEffect)
        {
            errors.Add(
                $"Ability {abilityIndex}: manual selection requires at least one Selected Target effect.");
        }
    }

    /// <summary>
    /// Duplicates are found by ordinal comparison, and each extra occurrence adds one error. For
    /// example, the names damage, damage, damage produce two errors.
    /// </summary>
    private void ValidateDescriptionValues(List<string> errors, int abilityIndex)
    {
        var values = CollectDescriptionValues();
        var names = new HashSet<string>(StringComparer.Ordinal);

        for (var i = 0; i < values.Count; i++)
        {
            if (!names.Add(values[i].stringVar))
            {
                errors.Add(
                    $"Ability {abilityIndex}: duplicate description value '{values[i].stringVar}'.");
            }
        }

        // The preview name must be one of the published names, unless it is overridden or blank.
        // In those cases no reordering happens, so there is nothing to check.
        if (!overrideMiniPreviewText &&
            !string.IsNullOrWhiteSpace(miniPreviewValueName) &&
            !names.Contains(miniPreviewValueName))
        {
            errors.Add(
                $"Ability {abilityIndex}: mini preview value '{miniPreviewValueName}' is not published by an effect.");
        }
    }
}
