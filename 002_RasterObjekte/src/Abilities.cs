/*
 * Serializable ability data whose texts come from Unity Localization. AbilityPassive is a name,
 * description and icon. Ability can be filled either from localized table entries or from runtime
 * ModLocalizedString values, and the runtime values win in the name and description getters once
 * set. Float variables fill placeholders in descriptions. AbilityCondition filters targets by
 * required and excluded character tags and renders that rule as text.
 */
using UnityEngine;
using UnityEngine.Localization;
using System.Collections.Generic;
using UnityEngine.Localization.SmartFormat.PersistentVariables;

/// <summary>
/// Both getters return an empty string for an unset entry instead of asking Localization for it.
/// </summary>
[System.Serializable]
public class AbilityPassive
{
    [SerializeField] LocalizedString abilityName;
    [SerializeField] LocalizedString abilityDescription;
    [SerializeField] Sprite icon;

    public string AbilityName  {
        get {
            if (abilityName.IsEmpty)
            {
                return string.Empty;
            }
            return abilityName.GetLocalizedString();
        }
    }

    public string AbilityDescription
    {
        get {
            if (abilityDescription.IsEmpty)
            {
                return string.Empty;
            }
            return abilityDescription.GetLocalizedString();
        }
    }

    public Sprite Icon { get => icon; set => icon = value; }
}

/// <summary>
/// Ability holds targeting flags, the action-point change, hint-text override, conditions and voice
/// lines for one ability.
/// </summary>
[System.Serializable]
public class Ability
{
    [SerializeField] LocalizedString abilityName;
    [SerializeField] LocalizedString abilityDescription;

    /// <summary>
    /// Each entry pairs a placeholder name with a float that is written into the localized
    /// description.
    /// </summary>
    [SerializeField] List<string_T_mapper<float>> variables = new();
    [SerializeField] List<string_T_mapper<CharacterTagSO>> referencedTags = new();

    [SerializeField] Sprite icon;
    [SerializeField] int actionPointsChange = 0;
    [SerializeField] bool overideAbilityHintText = true;
    [SerializeField] string overridedAbilityHintText;
    [SerializeField] bool allowEffectOnTeammates;
    [SerializeField] bool allowEffectOnSelf;
    [SerializeField] bool allowEffectOnEnemies = true;
    [SerializeField] List<AbilityCondition> abilityConditions = new();
    [SerializeField] List<LocalizedAudioHolder> abilityAudioLines = new();

    /// <summary>
    /// When non-null, these replace the serialized LocalizedStrings in AbilityName and
    /// AbilityDescriptionString.
    /// </summary>
    private ModLocalizedString runtimeAbilityName;
    private ModLocalizedString runtimeAbilityDescription;

    /// <summary>
    /// -1 matches no index, so the first random pick is unrestricted.
    /// </summary>
    private int lastPlayedAbilityAudioLineIndex = -1;

    /// <summary>
    /// With no lines nothing plays; one line always plays; with more, it rerolls until the index
    /// differs from the last one, so no line repeats twice in a row. Example: 3 lines, last 1; roll
    /// 1 is rejected, roll 2 plays and becomes last.
    /// </summary>
    public void PlayAbilityAudioLine(AudioSource audioSource, UnitInfo unitInfo)
    {
        if (abilityAudioLines.Count == 0) return;

        // This branch keeps the reroll loop from running when only one index exists, and it does
        // not update the last index.
        if (abilityAudioLines.Count == 1)
        {
            LocalizedAudioHolder holder = abilityAudioLines[0];
            holder.PlayWithSubtitles(audioSource, unitInfo);
            return;
        }

        int index;
        do
        {
            // Unity's int Random.Range excludes the upper bound, giving 0..Count-1.
            index = Random.Range(0, abilityAudioLines.Count);
        }
        while (index == lastPlayedAbilityAudioLineIndex);

        lastPlayedAbilityAudioLineIndex = index;

        LocalizedAudioHolder randomHolder = abilityAudioLines[index];
        randomHolder.PlayWithSubtitles(audioSource, unitInfo);
    }

    /// <summary>
    /// Priority: the runtime name, then the serialized entry, then an empty string.
    /// </summary>
    public string AbilityName
    {
        get
        {
            if (runtimeAbilityName != null)
            {
                return runtimeAbilityName.GetLocalizedString();
            }
            if (abilityName.IsEmpty)
            {
                return string.Empty;
            }
            return abilityName.GetLocalizedString();
        }
    }

    /// <summary>
    /// Only the runtime path passes variables here; the serialized entry is localized as is, and
    /// GetAbilityDescriptionText is the path that fills its placeholders.
    /// </summary>
    public string AbilityDescriptionString
    {
        get
        {
            if (runtimeAbilityDescription != null)
            {
                return runtimeAbilityDescription.GetLocalizedString(variables);
            }
            if (abilityDescription.IsEmpty)
            {
                return string.Empty;
            }
            return abilityDescription.GetLocalizedString();
        }
    }

    public LocalizedString AbilityDescription => abilityDescription;

    public List<AbilityCondition> AbilityConditions => abilityConditions;

    public Sprite Icon { get => icon; set => icon = value; }
    public int ActionPointsChange { get => actionPointsChange; set => actionPointsChange = value; }
    public bool AllowEffectOnTeammates { get => allowEffectOnTeammates; set => allowEffectOnTeammates = value; }
    public bool AllowEffectOnEnemies { get => allowEffectOnEnemies; set => allowEffectOnEnemies = value; }
    public bool AllowEffectOnSelf { get => allowEffectOnSelf; set => allowEffectOnSelf = value; }
    public List<LocalizedAudioHolder> AbilityAudioLines { get => abilityAudioLines; set => abilityAudioLines = value; }
    public List<string_T_mapper<float>> Variables => variables;
    public List<string_T_mapper<CharacterTagSO>> ReferencedTags => referencedTags;
    public string OverridedAbilityHintText => overridedAbilityHintText;
    public bool OverideAbilityHintText => overideAbilityHintText;

    /// <summary>
    /// Switches the ability to runtime texts. The serialized LocalizedStrings are kept but hidden
    /// by the runtime ones. Null lists become empty, and tags and conditions are always cleared.
    /// </summary>
    public void InitializeRuntime(ModLocalizedString name, ModLocalizedString description, Sprite abilityIcon, int actionPoints, string miniPreviewText, bool allowTeammates, bool allowEnemies, bool allowSelf, List<string_T_mapper<float>> runtimeVariables, List<LocalizedAudioHolder> runtimeAudioLines)
    {
        runtimeAbilityName = name;
        runtimeAbilityDescription = description;
        icon = abilityIcon;
        actionPointsChange = actionPoints;

        variables = runtimeVariables ?? new List<string_T_mapper<float>>();
        referencedTags = new List<string_T_mapper<CharacterTagSO>>();

        // The hint override is on only for non-empty text; for example, "" or null turns it off
        // and stores that value.
        overideAbilityHintText = !string.IsNullOrEmpty(miniPreviewText);
        overridedAbilityHintText = miniPreviewText;

        allowEffectOnTeammates = allowTeammates;
        allowEffectOnEnemies = allowEnemies;
        allowEffectOnSelf = allowSelf;

        abilityConditions = new List<AbilityCondition>();

        abilityAudioLines = runtimeAudioLines ?? new List<LocalizedAudioHolder>();
    }

    /// <summary>
    /// Clears the runtime overrides so the getters fall back to the given table entries; the lists
    /// reset as in InitializeRuntime.
    /// </summary>
    public void InitializeScriptableDefinition(LocalizedString name, LocalizedString description, Sprite abilityIcon, int actionPoints, bool overridePreview, string previewText, bool allowSelf, bool allowTeammates, bool allowEnemies, List<string_T_mapper<float>> descriptionVariables, List<LocalizedAudioHolder> audioLines)
    {
        runtimeAbilityName = null;
        runtimeAbilityDescription = null;

        abilityName = name;
        abilityDescription = description;

        icon = abilityIcon;
        actionPointsChange = actionPoints;
        overideAbilityHintText = overridePreview;
        overridedAbilityHintText = previewText;
        allowEffectOnSelf = allowSelf;
        allowEffectOnTeammates = allowTeammates;
        allowEffectOnEnemies = allowEnemies;

        variables = descriptionVariables ?? new List<string_T_mapper<float>>();
        referencedTags = new List<string_T_mapper<CharacterTagSO>>();

        abilityConditions = new List<AbilityCondition>();
        abilityAudioLines = audioLines ?? new List<LocalizedAudioHolder>();
    }

    /// <summary>
    /// Resolves the description with variables. Runtime text formats through ModLocalizedString;
    /// otherwise a copy of the table entry receives each variable as a StringVariable holding the
    /// float's ToString.
    /// </summary>
    public string GetAbilityDescriptionText()
    {
        if (runtimeAbilityDescription != null)
        {
            return runtimeAbilityDescription.GetLocalizedString(variables);
        }

        if (abilityDescription.IsEmpty)
        {
            return string.Empty;
        }

        // A fresh LocalizedString with the same table and entry keeps the added variables off the
        // serialized field.
        LocalizedString localizedString = new(abilityDescription.TableReference, abilityDescription.TableEntryReference);

        if (variables == null) 
        {
            return localizedString.GetLocalizedString();
        }

        for (int i = 0; i < variables.Count; i++)
        {
            // A repeated placeholder name overwrites the earlier value, so the last entry in the
            // list wins.
            localizedString[variables[i].stringVar] = new StringVariable() { Value = variables[i].variable.ToString() };
        }

        return localizedString.GetLocalizedString();
    }

    /// <summary>
    /// A rule over a target's tags, plus a localized description with its own float placeholders.
    /// </summary>
    [System.Serializable]
    public class AbilityCondition
    {
        [SerializeField] List<CharacterTagSO> correspondingTags;
        [SerializeField] List<CharacterTagSO> excludingTags;

        [SerializeField] LocalizedString conditionDescription;
        [SerializeField] List<string_T_mapper<float>> descriptionVariables;

        public List<string_T_mapper<float>> DescriptionVariables => descriptionVariables;

        /// <summary>
        /// Builds "&lt;For Characters&gt; "A", "B"; &lt;and not&gt; "C": &lt;description&gt;",
        /// where the &lt;&gt; parts are UI-table lookups. With no required tags it starts with
        /// &lt;For Characters who are not&gt; and lists the exclusions.
        /// </summary>
        public string GetConditionText()
        {
            string conditionText = "";

            if (correspondingTags.Count > 0)
            {
                conditionText = conditionText + ResourcesManager.Instance.GetLocilizedString("UI", "For Characters") + " ";

                for (int i = 0; i < correspondingTags.Count; i++)
                {
                    // A comma follows every tag except the last; for tags A, B, C this gives "A",
                    // "B", "C".
                    conditionText = conditionText + "\"" + correspondingTags[i].TagNameText + "\"" + (correspondingTags.Count - 1 == i ? "" : ", ");
                }

                // The "and not" joiner appears only when both lists are non-empty.
                if (excludingTags.Count > 0)
                {
                    conditionText = conditionText + "; " + ResourcesManager.Instance.GetLocilizedString("UI", "and not") + " ";
                }
            }
            else
            {
                conditionText = conditionText + ResourcesManager.Instance.GetLocilizedString("UI", "For Characters who are not") + " ";
            }

            for (int i = 0; i < excludingTags.Count; i++)
            {
                conditionText = conditionText + "\"" + excludingTags[i].TagNameText + "\"" + (excludingTags.Count - 1 == i ? "" : ", ");
            }

            conditionText += ": ";

            // As in GetAbilityDescriptionText, a copy is made so the variables are not stored on
            // the serialized entry.
            LocalizedString localizedString = new(conditionDescription.TableReference, conditionDescription.TableEntryReference);

            for (int i = 0; i < descriptionVariables.Count; i++)
            {
                localizedString[descriptionVariables[i].stringVar] = new StringVariable() { Value = descriptionVariables[i].variable.ToString() };
            }

            conditionText += localizedString.GetLocalizedString();

            return conditionText;
        }

        /// <summary>
        /// Passes only if the target has every required tag and none of the excluded ones; with
        /// both lists empty it passes.
        /// </summary>
        public bool CheckCharacter(UnitOnBattleboard target)
        {
            for (int i = 0; i < correspondingTags.Count; i++)
            {
                if (!target.unit.GetUnitInfo().CheckTag(correspondingTags[i]))
                {
                    return false;
                }
            }

            for (int i = 0; i < excludingTags.Count; i++)
            {
                if (target.unit.GetUnitInfo().CheckTag(excludingTags[i]))
                {
                    return false;
                }
            }

            return true;
        }
    }
}
