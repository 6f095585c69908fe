/*
 * Unit definition for a mod hero, filled in by one Initialize call that sets identity, art, stats,
 * audio lines, abilities and fixed region and dialog settings, and names ModUnit as the runtime
 * type. RuntimeAbilities sits beside Abilities; ModUnit reads both by the same index, so entry i
 * of the runtime list describes ability i, and indexes past its end fall back to base Unit
 * behaviour.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ModUnitInfo : UnitInfo
{
    /// <summary>
    /// Read-only view; only Initialize changes the list.
    /// </summary>
    public IReadOnlyList<ModRuntimeAbilityData> RuntimeAbilities => runtimeAbilities;
    private readonly List<ModRuntimeAbilityData> runtimeAbilities = new List<ModRuntimeAbilityData>();

    public void Initialize(
        GameId definitionId,
        ModLocalizedString name,
        ModLocalizedString description,
        ModLocalizedString lore,
        ModLocalizedString dialoguePrompt,
        ModLocalizedString firstMessage,
        Sprite mainArt,
        Sprite iconSprite,
        Sprite deathArtSprite,
        Sprite battleArtSprite,
        Vector2 mainArtHeadPivotValue,
        float maxDefensePoints,
        float maxHealthPoints,
        int goldCostPerDefensePointRestore,
        List<LocalizedAudioHolder> universalLines,
        List<LocalizedAudioHolder> damageLines,
        List<LocalizedAudioHolder> healLines,
        List<Ability> activeAbilities,
        List<ModRuntimeAbilityData> modRuntimeAbilities,
        ClassificationTagSO heroClassTag,
        E_Country origin,
        AffiliationTagSO affiliation,
        CharacterTagSO modTag)
    {
        SetId(definitionId);
        SetRuntimeType(typeof(ModUnit));

        unitClassification = E_UnitClassification.Hero;
        characterClassTag = heroClassTag;
        originCountry = origin;
        affiliationTag = affiliation;

        runtimeUnitName = name;
        runtimeLore = lore;
        runtimeVariantName = null;
        runtimeInitialMessage = firstMessage;
        runtimeCharacterPrompt = dialoguePrompt;

        characterTags = new List<CharacterTagSO>();
        if (modTag != null)
            characterTags.Add(modTag);

        variantTag = null;
        art = mainArt;
        icon = iconSprite;
        // Without a death sprite, the main art is reused.
        deathArt = deathArtSprite != null ? deathArtSprite : mainArt;
        easySelectedUnitForBattleArt = battleArtSprite;

        mainArtHeadPivot = mainArtHeadPivotValue;
        // The mod's defense points fill maxHealth and its health points fill maxDeaths.
        maxHealth = maxDefensePoints;
        maxDeaths = maxHealthPoints;

        // Null line lists become empty lists, so later reads need no null check.
        universalAudioLines = universalLines ?? new List<LocalizedAudioHolder>();
        inBattleSpawnAudioLines = new List<LocalizedAudioHolder>();
        damageAudioLines = damageLines ?? new List<LocalizedAudioHolder>();
        healAudioLines = healLines ?? new List<LocalizedAudioHolder>();

        abilities = activeAbilities ?? new List<Ability>();
        passiveAbilities = new List<AbilityPassive>();
        // Cleared first so calling Initialize again replaces the entries rather than appending.
        runtimeAbilities.Clear();
        if (modRuntimeAbilities != null)
            runtimeAbilities.AddRange(modRuntimeAbilities);

        considerationPriority = 0;
        occupyingResources = new List<enum_quantity<E_Resource>>();
        isBuyable = false;
        buyingCost = new List<enum_quantity<E_Resource>>();
        // The list holds just the origin, None included.
        allowedCountries = origin == E_Country.None ? new List<E_Country>() { E_Country.None } : new List<E_Country>() { origin };
        fixedHealingCost = new List<enum_quantity<E_Resource>>();
        healingCostPerDefPoint = new List<enum_quantity<E_Resource>>();
        // The cost is stored as a negative gold change of the same size: 5 or -5 both give -5, and
        // 0 adds no entry.
        if (goldCostPerDefensePointRestore != 0)
        {
            healingCostPerDefPoint.Add(new enum_quantity<E_Resource>()
            {
                resourceToChange = E_Resource.Gold,
                changesQuantity = -Mathf.Abs(goldCostPerDefensePointRestore)
            });
        }
        isAssignableInRegions = true;
        regionBonusReqForRegionAssign = new List<E_RegionBonus>();
        buildingReqsForRegionAssign = new List<E_Building>();
        resourseChangesEveryTurnOnRegionAssign = new List<enum_quantity<E_Resource>>();
        freeDefPointsHealEveryTurnOnRegionAssign = 1;
        artifactSearchSpeed = 50f;
        // A single satisfaction range from 0 to 100 with no damage bonus.
        satisfactionLevelBonuses = new List<UnitInfo.RangeBasedBonus>()
        {
            new UnitInfo.RangeBasedBonus()
            {
                satisfactionRange = new Vector2(0, 100),
                damageBonus = 0f
            },
        };

        // The dialog view opens if either a prompt or a first message exists; typing needs a
        // prompt.
        allowDialogView = dialoguePrompt != null || firstMessage != null;
        allowTypingInDialogView = dialoguePrompt != null;
        allowTextToSpeech = false;
        dialogArtOffset = Vector2.zero;
        hasInitialMessage = firstMessage != null;
    }

    public override string VariantName
    {
        get
        {
            // Uses the default basic variation tag's name when ResourcesManager exists and has
            // one; otherwise the base name.
            VariationTagSO defaultVariation = ResourcesManager.Instance?.GetDefaultBasicVariationTag();
            if (defaultVariation != null)
                return defaultVariation.TagNameText;

            return base.VariantName;
        }
    }

    public ModRuntimeAbilityData GetRuntimeAbility(int abilityIndex)
    {
        // Out-of-range indexes give null, e.g. index 2 with two entries.
        if (abilityIndex < 0 || abilityIndex >= runtimeAbilities.Count)
            return null;

        return runtimeAbilities[abilityIndex];
    }
}
