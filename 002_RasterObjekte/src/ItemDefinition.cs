/*
 * Holds the configuration of one item type: identity, icon, localized texts, integrity settings,
 * cost, and lists of country and character effects. Each lifecycle action exists in three
 * overloads. The Country and Unit overloads pass the call to every non-null effect in the matching
 * list, and the Unit paths also skip effects whose CanApplyTo rejects the unit. The
 * IInventoryOwner overloads choose between the two by runtime type; an owner that is neither a
 * Country nor a Unit is ignored. The stat getters sum or test the fields of the character effects
 * that apply, and GetBonusesText and GetFullDescription combine the effects' texts into one
 * description.
 */
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using UnityEngine.Localization;
using UnityEngine.Localization.SmartFormat.PersistentVariables;

[Serializable]
public class ItemDefinition
{
    public GameId gameId;
    public Sprite itemIcon;
    public LocalizedString itemName;
    public LocalizedString itemDescription;
    public bool isArtifact;
    public bool effectsCanBeStacked;
    public bool canBeSpend;
    /// <summary>
    /// A non-zero value adds a degrade sentence to GetBonusesText, but only when integrity is
    /// finite.
    /// </summary>
    [Min(0)] public float integrityLossPerCharacterTurn = 0;
    /// <summary>
    /// When true, GetBonusesText shows no integrity line. GetInitialIntegrity does not read this
    /// flag.
    /// </summary>
    [Header("Integrity")] public bool hasInfiniteIntegrity = true;
    [Min(0)] public float maxIntegrity = 100;
    public List<CountryItemEffect> countryItemEffects;
    public List<CharacterItemEffect> characterItemEffects;
    public List<enum_quantity<E_Resource>> resourceBaseCost;

    public void ApplyTurnBonuses(Country country)
    {
        if (country == null || countryItemEffects == null) return;
        foreach (var effect in countryItemEffects) effect?.ApplyTurnBonus(country);
    }

    public void ApplyTurnBonuses(Unit unit)
    {
        if (unit == null || characterItemEffects == null) return;
        foreach (var effect in characterItemEffects)
        {
            if (effect != null && effect.CanApplyTo(unit)) effect.ApplyTurnBonus(unit);
        }
    }

    public void ApplyTurnBonuses(IInventoryOwner owner)
    {
        // The return stops a Country from also being tested as a Unit.
        if (owner is Country country) { ApplyTurnBonuses(country); return; }
        if (owner is Unit unit) ApplyTurnBonuses(unit);
    }

    public void Spend(Country country)
    {
        if (country == null || countryItemEffects == null) return;
        foreach (var effect in countryItemEffects) effect?.Spend(country);
    }

    public void Spend(Unit unit)
    {
        if (unit == null || characterItemEffects == null) return;
        foreach (var effect in characterItemEffects)
        {
            if (effect != null && effect.CanApplyTo(unit)) effect.Spend(unit);
        }
    }

    public void Spend(IInventoryOwner owner)
    {
        if (owner is Country country) { Spend(country); return; }
        if (owner is Unit unit) Spend(unit);
    }

    public void Destroy(Country country)
    {
        if (country == null || countryItemEffects == null) return;
        foreach (var effect in countryItemEffects) effect?.Destroy(country);
    }

    public void Destroy(Unit unit)
    {
        if (unit == null || characterItemEffects == null) return;
        foreach (var effect in characterItemEffects)
        {
            if (effect != null && effect.CanApplyTo(unit)) effect.Destroy(unit);
        }
    }

    public void Destroy(IInventoryOwner owner)
    {
        if (owner is Country country) { Destroy(country); return; }
        if (owner is Unit unit) Destroy(unit);
    }

    public void Activate(Country country)
    {
        if (country == null || countryItemEffects == null) return;
        foreach (var effect in countryItemEffects) effect?.Activate(country);
    }

    public void Activate(Unit unit)
    {
        if (unit == null || characterItemEffects == null) return;
        foreach (var effect in characterItemEffects)
        {
            if (effect != null && effect.CanApplyTo(unit)) effect.Activate(unit);
        }
    }

    public void Activate(IInventoryOwner owner)
    {
        if (owner is Country country) { Activate(country); return; }
        if (owner is Unit unit) Activate(unit);
    }

    public void Deactivate(Country country)
    {
        if (country == null || countryItemEffects == null) return;
        foreach (var effect in countryItemEffects) effect?.Deactivate(country);
    }

    public void Deactivate(Unit unit)
    {
        if (unit == null || characterItemEffects == null) return;
        foreach (var effect in characterItemEffects)
        {
            if (effect != null && effect.CanApplyTo(unit)) effect.Deactivate(unit);
        }
    }

    public void Deactivate(IInventoryOwner owner)
    {
        if (owner is Country country) { Deactivate(country); return; }
        if (owner is Unit unit) Deactivate(unit);
    }

    public bool CanApplyTo(Unit unit)
    {
        if (unit == null) return false;
        // A null effect list counts as applicable to any non-null unit.
        if (characterItemEffects == null) return true;
        foreach (var effect in characterItemEffects)
        {
            // Every non-null effect must accept the unit; a single rejection makes the whole item
            // inapplicable.
            if (effect != null && !effect.CanApplyTo(unit)) return false;
        }
        return true;
    }

    public bool CanSpend(Unit unit)
    {
        // The whole item must apply to the unit before any effect is asked. After that, one
        // spendable effect is enough.
        if (!CanApplyTo(unit)) return false;
        if (characterItemEffects == null || characterItemEffects.Count == 0) return false;
        foreach (var effect in characterItemEffects)
        {
            if (effect != null && effect.CanSpend(unit)) return true;
        }
        return false;
    }

    public bool CanSpend(Country country)
    {
        // Unlike the unit path, there is no applicability test; the first effect whose CanSpend is
        // true decides.
        if (country == null || countryItemEffects == null || countryItemEffects.Count == 0) return false;
        foreach (var effect in countryItemEffects)
        {
            if (effect != null && effect.CanSpend(country)) return true;
        }
        return false;
    }

    public float GetDefencePointsBonus(Unit unit)
    {
        return SumCharacterEffects(unit, effect => effect.defencePointsBonusOnActivation);
    }

    public float GetHealthPointsBonus(Unit unit)
    {
        return SumCharacterEffects(unit, effect => effect.healthPointsBonusOnActivation);
    }

    public float GetDamageBonus(Unit unit)
    {
        return SumCharacterEffects(unit, effect => effect.damageBonusForAbilityEffectsOnActivation);
    }

    public float GetHealBonus(Unit unit)
    {
        return SumCharacterEffects(unit, effect => effect.healBonusForAbilityEffectsOnActivation);
    }

    public bool StartsBattlesWithShield(Unit unit)
    {
        return AnyCharacterEffect(unit, effect => effect.startBattlesWithShieldOnActivation);
    }

    public bool StartsBattlesWithSelfFreeze(Unit unit)
    {
        return AnyCharacterEffect(unit, effect => effect.startBattlesWithSelfFreezeOnActivation);
    }

    public string GetBonusesText()
    {
        var builder = new StringBuilder();
        if (!hasInfiniteIntegrity)
        {
            // Both integrity sentences are localized smart strings that take the number through a
            // "value" variable. They are joined on one line with a space and followed by a line
            // break.
            var integritySummary = new LocalizedString("UI", "Integrity smart");
            integritySummary.Add("value", new StringVariable { Value = maxIntegrity.ToString() });
            builder.Append(integritySummary.GetLocalizedString());
            if (!Mathf.Approximately(integrityLossPerCharacterTurn, 0))
            {
                var degradeSummary = new LocalizedString("UI", "Integrity degrade smart");
                degradeSummary.Add("value", new StringVariable { Value = integrityLossPerCharacterTurn.ToString() });
                builder.Append(" " + degradeSummary.GetLocalizedString());
            }
            builder.AppendLine();
        }

        if (countryItemEffects != null)
        {
            // AppendBonusText skips null or blank texts, so null effects and effects with no
            // bonuses add nothing.
            foreach (var effect in countryItemEffects) AppendBonusText(builder, effect?.GetBonusesText());
        }

        if (characterItemEffects != null)
        {
            foreach (var effect in characterItemEffects) AppendBonusText(builder, effect?.GetBonusesText());
        }

        // Because the integrity line ends with a line break and AppendBonusText adds another, a
        // blank line separates the integrity line from the effect texts. Consecutive effect texts
        // are separated by a single line break.
        return builder.ToString().TrimEnd();
    }

    public string GetFullDescription()
    {
        var builder = new StringBuilder();
        var descriptionText = itemDescription?.GetLocalizedString();
        if (!string.IsNullOrWhiteSpace(descriptionText)) builder.Append(descriptionText.TrimEnd());
        // This line break, together with the one AppendBonusText adds, puts a blank line between
        // the description and the bonuses.
        builder.AppendLine();
        AppendBonusText(builder, GetBonusesText());
        return builder.ToString().TrimEnd();
    }

    public float GetInitialIntegrity()
    {
        // Negative configured values become 0. An item with infinite integrity still returns
        // maxIntegrity.
        return Mathf.Max(0, maxIntegrity);
    }

    private float SumCharacterEffects(Unit unit, Func<CharacterItemEffect, float> selector)
    {
        if (unit == null || characterItemEffects == null) return 0;
        var total = 0f;
        foreach (var effect in characterItemEffects)
        {
            // Only effects that accept the unit contribute. For example, with bonuses of 5 and 3
            // where the second effect rejects the unit, the result is 5.
            if (effect != null && effect.CanApplyTo(unit)) total += selector(effect);
        }
        return total;
    }

    private bool AnyCharacterEffect(Unit unit, Func<CharacterItemEffect, bool> predicate)
    {
        if (unit == null || characterItemEffects == null) return false;
        foreach (var effect in characterItemEffects)
        {
            if (effect != null && effect.CanApplyTo(unit) && predicate(effect)) return true;
        }
        return false;
    }

    private static void AppendBonusText(StringBuilder output, string text)
    {
        if (string.IsNullOrWhiteSpace(text)) return;
        // The separating line break is only written when text is already present, so the output
        // never starts with an added blank line.
        if (output.Length > 0) output.AppendLine();
        output.Append(text.TrimEnd());
    }
}
