/*
 * Describes what one item does to a single character and applies it. The effects cover defence and
 * health restores, satisfaction changes, battle stat bonuses and shield or freeze flags, each tied
 * to a moment: every turn, activation, spend or destroy. Every public action first passes the unit
 * through CanApplyTo, which checks the allowed-character list and the required tags. When that
 * check fails, the call does nothing. CanSpend decides whether spending would change anything.
 * GetBonusesText builds a localized summary that lists only the non-zero values and the set flags.
 */
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

[Serializable]
public class CharacterItemEffect
{
    [Header("Constrains")]
    [GameIdPicker(typeof(TagSO))] public List<GameId> allowOnlyTheseTags;
    /// <summary>
    /// When this list is non-empty, only units whose DefinitionId is in it are accepted. A null or
    /// empty list accepts any unit.
    /// </summary>
    [GameIdPicker(typeof(UnitInfo))] public List<GameId> allowOnlyTheseCharacters;

    [Header("Health and Defence Restore static bonus")]
    public float defencePointsRestoreBonusPerTurn;
    public float defencePointsRestoreBonusOnSpend;
    public float healthPointsRestoreBonusOnSpend;
    public float defencePointsRestoreBonusOnDestroy;
    public float healthPointsRestoreBonusOnDestroy;
    /// <summary>
    /// When true, CanSpend allows spending even if none of the spend effects would change the unit,
    /// as long as at least one spend effect is set.
    /// </summary>
    public bool allowSpendIfFullHealthPoints = false;

    [Header("Narrative")]
    public int satisfactionLevelBonusOnActivation;
    public int satisfactionLevelBonusOnSpend;
    public int satisfactionLevelBonusOnDestroy;

    [Header("Battle")]
    public float defencePointsBonusOnActivation;
    /// <summary>
    /// This is not applied by Activate in this class. ItemDefinition.GetHealthPointsBonus sums it
    /// for applicable units.
    /// </summary>
    public float healthPointsBonusOnActivation;
    public float damageBonusForAbilityEffectsOnActivation;
    public float healBonusForAbilityEffectsOnActivation;
    /// <summary>
    /// These flags are read through ItemDefinition.StartsBattlesWithShield and
    /// StartsBattlesWithSelfFreeze. The class itself only shows them in the bonus text.
    /// </summary>
    public bool startBattlesWithShieldOnActivation;
    public bool startBattlesWithSelfFreezeOnActivation;
    public bool activateShieldForNextBattleOnSpend;
    public bool activateShieldForNextBattleOnDestroy;

    public void ApplyTurnBonus(Unit character)
    {
        if (character == null || !CanApplyTo(character)) return;
        // A value of about zero skips the call entirely. A negative value is clamped to 0 before
        // RecieveHeal, so it never takes points away.
        if (!Mathf.Approximately(defencePointsRestoreBonusPerTurn, 0))
        {
            character.RecieveHeal(Mathf.Max(0, defencePointsRestoreBonusPerTurn));
        }
    }

    public bool CanSpend(Unit unit)
    {
        if (unit == null || !CanApplyTo(unit)) return false;
        // Returns false when no spend effect is set at all, so an item without spend bonuses can
        // never be spent, even with allowSpendIfFullHealthPoints.
        if (Mathf.Approximately(defencePointsRestoreBonusOnSpend, 0) && Mathf.Approximately(healthPointsRestoreBonusOnSpend, 0) && satisfactionLevelBonusOnSpend == 0 && !activateShieldForNextBattleOnSpend) return false;
        if (allowSpendIfFullHealthPoints) return true;
        
        var canRestoreDefence = !Mathf.Approximately(defencePointsRestoreBonusOnSpend, 0) && unit.CurrentDefPoints < unit.MaxDefPoints;
        var canRestoreHealth = !Mathf.Approximately(healthPointsRestoreBonusOnSpend, 0) && unit.CurrentDeaths > 0;
        // Satisfaction only counts if it can move toward its limit. For example, +5 at level 100
        // counts as no change, while -5 at level 100 counts as a change.
        var canChangeSatisfaction = (satisfactionLevelBonusOnSpend > 0 && unit.SatisfactionLevel < 100) || (satisfactionLevelBonusOnSpend < 0 && unit.SatisfactionLevel > 0);
        // The shield flag always makes spending worthwhile, because it does not depend on the
        // unit's current state.
        return canRestoreDefence || canRestoreHealth || canChangeSatisfaction || activateShieldForNextBattleOnSpend;
    }

    public void Spend(Unit character)
    {
        if (character == null || !CanApplyTo(character)) return;
        if (!Mathf.Approximately(defencePointsRestoreBonusOnSpend, 0))
        {
            character.RecieveHeal(Mathf.Max(0, defencePointsRestoreBonusOnSpend));
        }

        if (!Mathf.Approximately(healthPointsRestoreBonusOnSpend, 0))
        {
            // The health restore lowers CurrentDeaths and floors it at zero. For example, with 3
            // deaths and a bonus of 5, the result is max(0, 3 - 5) = 0. A negative bonus is
            // clamped to 0.
            character.CurrentDeaths = Mathf.Max(0, character.CurrentDeaths - Mathf.Max(0, healthPointsRestoreBonusOnSpend));
        }

        // Satisfaction is added without any clamp here. A bonus of 0 leaves it unchanged.
        character.SatisfactionLevel += satisfactionLevelBonusOnSpend;
        if (activateShieldForNextBattleOnSpend)
        {
            character.ActivateShieldForNextBattle();
        }
    }

    public void Destroy(Unit character)
    {
        // Destroy mirrors Spend but reads the OnDestroy fields.
        if (character == null || !CanApplyTo(character)) return;
        if (!Mathf.Approximately(defencePointsRestoreBonusOnDestroy, 0))
        {
            character.RecieveHeal(Mathf.Max(0, defencePointsRestoreBonusOnDestroy));
        }

        if (!Mathf.Approximately(healthPointsRestoreBonusOnDestroy, 0))
        {
            character.CurrentDeaths = Mathf.Max(0, character.CurrentDeaths - Mathf.Max(0, healthPointsRestoreBonusOnDestroy));
        }

        character.SatisfactionLevel += satisfactionLevelBonusOnDestroy;
        if (activateShieldForNextBattleOnDestroy)
        {
            character.ActivateShieldForNextBattle();
        }
    }

    public void Activate(Unit character)
    {
        if (character == null || !CanApplyTo(character)) return;
        character.SatisfactionLevel += satisfactionLevelBonusOnActivation;
        // The defence bonus is added to the current points and clamped to [0, MaxDefPoints]. For
        // example, 8 + 5 with a maximum of 10 gives 10.
        character.CurrentDefPoints = Mathf.Clamp(character.CurrentDefPoints + defencePointsBonusOnActivation, 0, character.MaxDefPoints);
        // Re-clamps CurrentDeaths into [0, MaxHealthPoints] in case the maximum has changed.
        character.CurrentDeaths = Mathf.Clamp(character.CurrentDeaths, 0, character.MaxHealthPoints);
    }

    public void Deactivate(Unit character)
    {
        // The same CanApplyTo check as Activate, so only a bonus that was added is taken back.
        if (character == null || !CanApplyTo(character)) return;
        // Subtracts the satisfaction that Activate added. Defence and deaths are only re-clamped
        // to the unit's current maximums; the defence bonus is not subtracted.
        character.SatisfactionLevel -= satisfactionLevelBonusOnActivation;
        character.CurrentDefPoints = Mathf.Clamp(character.CurrentDefPoints, 0, character.MaxDefPoints);
        character.CurrentDeaths = Mathf.Clamp(character.CurrentDeaths, 0, character.MaxHealthPoints);
    }

    public bool CanApplyTo(Unit unit)
    {
        if (unit == null) return false;
        if (allowOnlyTheseCharacters != null && allowOnlyTheseCharacters.Count > 0 && !allowOnlyTheseCharacters.Contains(unit.DefinitionId)) return false;
        // Reaching this line means the character filter passed. With no tag list, the unit is
        // accepted.
        if (allowOnlyTheseTags == null) return true;
        foreach (var tag in allowOnlyTheseTags)
        {
            if (!unit.GetUnitInfo().CheckTag(tag)) return false;
        }
        return true;
    }

    public string GetBonusesText()
    {
        var builder = new StringBuilder();
        AppendValue(builder, ResourcesManager.GetLocalizedString("UI", "Defense restored every turn"), defencePointsRestoreBonusPerTurn);
        AppendValue(builder, ResourcesManager.GetLocalizedString("UI", "Defense restored when spent"), defencePointsRestoreBonusOnSpend);
        AppendValue(builder, ResourcesManager.GetLocalizedString("UI", "Health restored when spent"), healthPointsRestoreBonusOnSpend);
        AppendValue(builder, ResourcesManager.GetLocalizedString("UI", "Defense restored when destroyed"), defencePointsRestoreBonusOnDestroy);
        AppendValue(builder, ResourcesManager.GetLocalizedString("UI", "Health restored when destroyed"), healthPointsRestoreBonusOnDestroy);
        AppendValue(builder, ResourcesManager.GetLocalizedString("UI", "Satisfaction while active"), satisfactionLevelBonusOnActivation);
        AppendValue(builder, ResourcesManager.GetLocalizedString("UI", "Satisfaction when spent"), satisfactionLevelBonusOnSpend);
        AppendValue(builder, ResourcesManager.GetLocalizedString("UI", "Satisfaction when destroyed"), satisfactionLevelBonusOnDestroy);
        AppendValue(builder, ResourcesManager.GetLocalizedString("UI", "Maximum defense while active"), defencePointsBonusOnActivation);
        AppendValue(builder, ResourcesManager.GetLocalizedString("UI", "Maximum health while active"), healthPointsBonusOnActivation);
        AppendValue(builder, ResourcesManager.GetLocalizedString("UI", "Ability damage while active"), damageBonusForAbilityEffectsOnActivation);
        AppendValue(builder, ResourcesManager.GetLocalizedString("UI", "Ability healing while active"), healBonusForAbilityEffectsOnActivation);
        if (startBattlesWithShieldOnActivation) builder.AppendLine(ResourcesManager.GetLocalizedString("UI", "Starts battles with Shield while active"));
        if (startBattlesWithSelfFreezeOnActivation) builder.AppendLine(ResourcesManager.GetLocalizedString("UI", "Starts battles Frozen"));
        if (activateShieldForNextBattleOnSpend) builder.AppendLine(ResourcesManager.GetLocalizedString("UI", "Spending grants Shield for the next battle"));
        if (activateShieldForNextBattleOnDestroy) builder.AppendLine(ResourcesManager.GetLocalizedString("UI", "Breaking grants Shield for the next battle"));
        // Each value is appended with AppendLine, so TrimEnd removes the trailing line break after
        // the last entry.
        return builder.ToString().TrimEnd();
    }

    private static void AppendValue(StringBuilder output, string label, float value)
    {
        // Zero values are left out of the summary. A positive value gets an explicit '+'. A
        // negative value keeps the minus sign from ToString, so 2.5 becomes "label: +2.5" and -3
        // becomes "label: -3".
        if (Mathf.Approximately(value, 0)) return;
        output.Append(label);
        output.Append(": ");
        if (value > 0) output.Append('+');
        output.AppendLine(value.ToString());
    }
}
