/*
 * Holds the design-time definition of one unit type as a ScriptableObject asset: tags, localized
 * texts, art, stats, voice lines, abilities, hiring, healing and region-assignment data,
 * satisfaction bonuses and dialog settings. Text getters prefer a runtime ModLocalizedString
 * override and fall back to the serialized LocalizedString, returning an empty string when that is
 * empty. Hiring goes through CheckBuyingPossibility and then BuyUnit, which changes the country's
 * resources and adds a Unit built by CreateUnitInstance from the runtime type reference;
 * DeleteUnit reverses those resource changes. LocalizedAudioHolder picks a clip, runtime clips
 * first, plays it and shows subtitles through SubtitlesManager.
 */
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Localization;
using UnityEngine.Localization.Components;

[CreateAssetMenu(fileName = "Unit Info", menuName = "UnitInfo", order = 51)]
public class UnitInfo : GameDefinitionSO
{
    #region Field
    [Header("Main"), Space]
    [SerializeField] private UnitRuntimeTypeReference runtimeType = new UnitRuntimeTypeReference(typeof(Unit));

    [SerializeField] protected E_UnitClassification unitClassification;
    [SerializeField] protected VariationTagSO variantTag;
    [SerializeField] protected ClassificationTagSO characterClassTag;
    [SerializeField] protected List<CharacterTagSO> characterTags;
    [SerializeField] protected AffiliationTagSO affiliationTag;
    [SerializeField] protected E_Country originCountry;

    [SerializeField] protected LocalizedString unitName;
    /// <summary>
    /// Runtime overrides: when one of these is non-null, the matching text getter uses it instead
    /// of the serialized LocalizedString.
    /// </summary>
    protected ModLocalizedString runtimeUnitName;
    [SerializeField] protected LocalizedString lore;
    protected ModLocalizedString runtimeLore;
    [Space(20), Header("Variants and States"), Space]
    [SerializeField] protected LocalizedString variantName;
    protected ModLocalizedString runtimeVariantName;
    protected ModLocalizedString runtimeInitialMessage;
    protected ModLocalizedString runtimeCharacterPrompt;

    [Space(20), Header("Artwork"), Space]
    [SerializeField] protected Sprite icon;
    [SerializeField] protected Sprite art;
    [SerializeField] protected Sprite deathArt;
    [SerializeField] protected Sprite easySelectedUnitForBattleArt;
    [SerializeField] protected Vector2 mainArtHeadPivot = new Vector2(0.5f, 0.8f);

    [Space(20), Header("Basic Stats"), Space]
    [SerializeField] protected float maxHealth;
    [SerializeField] protected float maxDeaths;
    /// <summary>
    /// -1 means no explicit value, so InventoryCapacity falls back to a default chosen by
    /// unitClassification; 0 or more is used as is.
    /// </summary>
    [SerializeField][Min(-1)] protected int inventoryCapacity = -1;
    /// <summary>
    /// Min(0) only limits the inspector; the ArtifactSearchSpeed getter clamps again with
    /// Mathf.Max.
    /// </summary>
    [SerializeField][Min(0)] protected float artifactSearchSpeed = 50f;

    [Space(20), Header("Basic Voice Lines"), Space]
    [SerializeField] protected List<LocalizedAudioHolder> universalAudioLines;
    [SerializeField] protected List<LocalizedAudioHolder> inBattleSpawnAudioLines;
    [SerializeField] protected List<LocalizedAudioHolder> damageAudioLines;
    [SerializeField] protected List<LocalizedAudioHolder> healAudioLines;

    [Space(20), Header("Battle Abilities"), Space]
    [SerializeField] protected List<Ability> abilities;
    [SerializeField] protected List<AbilityPassive> passiveAbilities;

    [Space(20), Space, Header("Hiring")]
    [SerializeField] protected int considerationPriority;
    /// <summary>
    /// These quantities are added to the resource's Limit, not to its amount, so a negative entry
    /// reserves capacity while the unit exists.
    /// </summary>
    [SerializeField] protected List<enum_quantity<E_Resource>> occupyingResources; // -: потребление населения под юнита.
    [SerializeField] protected bool isBuyable;
    /// <summary>
    /// Added to the country's resource amounts on purchase, so costs are negative; DeleteUnit
    /// subtracts them again to refund.
    /// </summary>
    [SerializeField] protected List<enum_quantity<E_Resource>> buyingCost; // -: стоимость вербовки (единоразовое), + - если есть продажа.
    /// <summary>
    /// Putting E_Country.None in this list makes CheckBuyingPossibility refuse every country.
    /// </summary>
    [SerializeField] protected List<E_Country> allowedCountries; // (по умолчанию (если пустой список) все страны могут нанять этот юнит. А вот если добавим страны в этот список, то только они получат доступ к этому юниту).

    [Space(20), Header("Costs"), Space]
    [SerializeField] protected List<enum_quantity<E_Resource>> fixedHealingCost;
    [SerializeField] protected List<enum_quantity<E_Resource>> healingCostPerDefPoint;

    [Space(20), Header("Region Assignment"), Space]
    [SerializeField] protected bool isAssignableInRegions;
    /// <summary>
    /// Each entry is compared with the district's single RegionBonus, so every entry must equal
    /// that one bonus for assignment to be allowed.
    /// </summary>
    [SerializeField] protected List<E_RegionBonus> regionBonusReqForRegionAssign;
    [SerializeField] protected List<E_Building> buildingReqsForRegionAssign;
    /// <summary>
    /// Shown to the player through RegionBonusInfo.GetIncomeText in GetAssignmentEffectText.
    /// </summary>
    [SerializeField] protected List<enum_quantity<E_Resource>> resourseChangesEveryTurnOnRegionAssign;
    [SerializeField] protected float freeDefPointsHealEveryTurnOnRegionAssign;

    [Space(20), Header("Satisfaction Level"), Space]
    [SerializeField] protected List<RangeBasedBonus> satisfactionLevelBonuses;

    [Space(20), Header("AISettings"), Space]
    [SerializeField] protected bool allowDialogView;
    [SerializeField] protected bool allowTypingInDialogView;
    [SerializeField] protected bool allowTextToSpeech;
    [SerializeField] protected Vector2 dialogArtOffset;
    [SerializeField] protected bool hasInitialMessage;
    [SerializeField] protected LocalizedString initialMessage;
    [SerializeField] protected LocalizedString characterPrompt;
    [SerializeField] protected LocalizedString characterDialogExamples;
    [SerializeField] protected AudioClip generalVoiceExample;
    [SerializeField] protected AudioClip AngryVoiceExample;
    #endregion



    #region Properties
    public Vector2 MainArtHeadPivot { get { return mainArtHeadPivot; } }


    /// <summary>
    /// Linear scan returning the index and entry of the first range containing
    /// unit.SatisfactionLevel, or (-1, null) when none does. Example: ranges [0,30] and [30,70]
    /// with level 30 give index 0, because both bounds are inclusive and the first match returns.
    /// </summary>
    public (int, RangeBasedBonus) GetCurrentSatisfactionLevelBonus(Unit unit)
    {
        for (int i = 0; i < satisfactionLevelBonuses.Count; i++)
        {
            if (satisfactionLevelBonuses[i].satisfactionRange.x <= unit.SatisfactionLevel && unit.SatisfactionLevel <= satisfactionLevelBonuses[i].satisfactionRange.y) { return (i, satisfactionLevelBonuses[i]); }
        }

        return (-1, null);
    }
    public E_UnitClassification UnitClassification { get { return unitClassification; } }
    public System.Type RuntimeType => runtimeType?.Type;
    public E_Country OriginCountry { get { return originCountry; } }

    /// <summary>
    /// The IsEmpty check skips the localization lookup when nothing is set; VariantName also guards
    /// against a null variantName.
    /// </summary>
    public virtual string UnitName { get { return runtimeUnitName != null ? runtimeUnitName.GetLocalizedString() : (unitName.IsEmpty ? string.Empty : unitName.GetLocalizedString()); } }
    public virtual string Lore { get { return runtimeLore != null ? runtimeLore.GetLocalizedString() : (lore.IsEmpty ? string.Empty : lore.GetLocalizedString()); } }
    public virtual string VariantName { get { return runtimeVariantName != null ? runtimeVariantName.GetLocalizedString() : ((variantName == null || variantName.IsEmpty) ? string.Empty : variantName.GetLocalizedString()); } }

    public virtual Sprite Icon { get { return icon; } }
    public virtual Sprite Art { get { return art; } }
    public virtual Sprite DeathArt { get { return deathArt; } }
    public virtual Sprite EasySelectedUnitForBattleArt { get { return easySelectedUnitForBattleArt; } }

    // Здоровье
    public float MaxDefPoints { get { return maxHealth; } }
    // Сколько смертей юнита включены в его счет
    public float MaxDeaths { get { return maxDeaths; } }
    // Сколько юнитов помещается в армию вместе с этим
    public int InventoryCapacity
    {
        get
        {
            // Example: inventoryCapacity -1 on a Hero gives 2; inventoryCapacity 0 gives 0,
            // because any value of 0 or more bypasses the classification defaults.
            return inventoryCapacity >= 0 ? inventoryCapacity : (unitClassification switch
            {
                E_UnitClassification.Unit => 1,
                E_UnitClassification.Hero => 2,
                E_UnitClassification.Leader => 3,
                _ => 1,
            });
        }
    }

    public virtual List<Ability> Abilities { get { return abilities; } }
    public List<AbilityPassive> PassiveAbilities { get { return passiveAbilities; } }
    /// <summary>
    /// The setter writes into the asset's field, so the new value is seen by every reader of this
    /// same asset.
    /// </summary>
    public int ConsiderationPriority { get { return considerationPriority; } set { considerationPriority = value; } }
    public List<enum_quantity<E_Resource>> OccupyingResources { get { return occupyingResources; } }
    public bool IsBuyable { get { return isBuyable; } }
    public List<enum_quantity<E_Resource>> BuyingCost { get { return buyingCost; } }
    public List<enum_quantity<E_Resource>> FixedHealingCost { get { return fixedHealingCost; } }
    public List<enum_quantity<E_Resource>> HealingCostPerDefPoint { get { return healingCostPerDefPoint; } }

    public List<LocalizedAudioHolder> UniversalAudioLines { get { return universalAudioLines; } set { universalAudioLines = value; } }
    public bool IsAssignableInRegions { get { return isAssignableInRegions; } }
    public List<E_RegionBonus> RegionBonusReqForRegionAssign { get { return regionBonusReqForRegionAssign; } }

    public List<E_Building> BuildingReqsForRegionAssign { get { return buildingReqsForRegionAssign; } }
    public List<enum_quantity<E_Resource>> ResourseChangesEveryTurnOnRegionAssign { get { return resourseChangesEveryTurnOnRegionAssign; } }
    public float FreeDefPointsHealEveryTurnOnRegionAssign { get { return freeDefPointsHealEveryTurnOnRegionAssign; } }
    public float ArtifactSearchSpeed { get { return Mathf.Max(0f, artifactSearchSpeed); } }

    public List<CharacterTagSO> CharacterTags { get { return characterTags; } }
    public ClassificationTagSO CharacterClassTag { get { return characterClassTag; } }
    public AffiliationTagSO AffiliationTag { get { return affiliationTag; } }
    public VariationTagSO VariantTag { get { return variantTag; } }
    public bool AllowDialogView { get { return allowDialogView; } }
    public bool AllowTypingInDialogView { get {return allowTypingInDialogView; } }
    public Vector2 DialogArtOffset { get { return dialogArtOffset; } }
    public bool HasInitialMessage { get { return hasInitialMessage; } }
    public LocalizedString InitialMessage { get { return initialMessage; } }
    public virtual string InitialMessageText { get { return runtimeInitialMessage != null ? runtimeInitialMessage.GetLocalizedString() : (initialMessage.IsEmpty ? string.Empty : initialMessage.GetLocalizedString()); } }
    public bool AllowTextToSpeech { get { return allowTextToSpeech; } }
    public LocalizedString CharacterPrompt { get { return characterPrompt; } }
    public virtual string CharacterPromptText { get { return runtimeCharacterPrompt != null ? runtimeCharacterPrompt.GetLocalizedString() : (characterPrompt.IsEmpty ? string.Empty : characterPrompt.GetLocalizedString()); } }
    #endregion

    #region Functions
    /// <summary>
    /// Builds one line per bonus in list order and wraps the currently active entry in &lt;b&gt;
    /// rich-text tags; when no range matches, the index is -1 and nothing is bold.
    /// </summary>
    public string GetSatisfactionBonusTexts(Unit unit)
    {
        string text = "";

        int currentConditionUnitSatisfactionLevelBonusID = GetCurrentSatisfactionLevelBonus(unit).Item1;
        for (int i = 0; i < satisfactionLevelBonuses.Count; i++)
        {
            if (i == currentConditionUnitSatisfactionLevelBonusID) { text += ("<b>"); }

            text += satisfactionLevelBonuses[i].GetSatisfactionBonusText();
            text += ("\n");

            if (i == currentConditionUnitSatisfactionLevelBonusID) { text += ("</b>"); }
        }

        return text;
    }

    [System.Serializable]
    public class RangeBasedBonus
    {
        /// <summary>
        /// x is the lower and y the upper satisfaction bound, both inclusive, compared against
        /// Unit.SatisfactionLevel.
        /// </summary>
        public Vector2 satisfactionRange;
        public float damageBonus;

        public string GetSatisfactionBonusText()
        {
            // A plus sign is added only for positive bonuses; negatives keep their own minus and
            // zero gets no sign. Example: satisfactionRange (0,30) and damageBonus 5 give "0-30%:
            // +5 ..." followed by the localized label and a semicolon.
            return $"{satisfactionRange.x}-{satisfactionRange.y}%: {(damageBonus > 0 ? "+" : "")}{damageBonus} {ResourcesManager.GetLocalizedString("UI", "bonus damage for basic attack")};";
        }
    }

    /// <summary>
    /// Without a list, a new list of the class tag, the affiliation tag and then characterTags is
    /// built on every call; matching uses == on the tag objects, so it is identity-based.
    /// </summary>
    public bool CheckTag(CharacterTagSO tagToCheck, List <CharacterTagSO> listToCheck = null) => listToCheck != null ? CheckTagInList(tagToCheck, listToCheck) : CheckTagInList(tagToCheck, new List<CharacterTagSO>() { characterClassTag, affiliationTag }.Concat(characterTags).ToList());
    bool CheckTagInList(CharacterTagSO tagToCheck, List<CharacterTagSO> listToCheck) {for (int i = 0; i < listToCheck.Count; i++) { if (tagToCheck == listToCheck[i]) { return true; } } return false; }

    public bool CheckTag(GameId tagIdToCheck, List<CharacterTagSO> listToCheck = null) => listToCheck != null ? CheckTagInList(tagIdToCheck, listToCheck) : CheckTagInList(tagIdToCheck, new List<CharacterTagSO>() { characterClassTag, affiliationTag }.Concat(characterTags).ToList());
    /// <summary>
    /// Same search as the overload above but matching by GameId; the ?. keeps a null entry from
    /// being dereferenced.
    /// </summary>
    bool CheckTagInList(GameId tagIdToCheck, List<CharacterTagSO> listToCheck) {for (int i = 0; i < listToCheck.Count; i++) { if (tagIdToCheck == listToCheck[i]?.Id) { return true; } } return false; }

    /// <summary>
    /// Requires every listed building via CheckForBuilding and every listed region bonus to equal
    /// the district's bonus; two empty lists always give true.
    /// </summary>
    public bool CheckAssignmentAvalability(District district)
    {
        for (int i = 0; i < regionBonusReqForRegionAssign.Count; i++) { if (district.districtInfo.RegionBonus != regionBonusReqForRegionAssign[i]) { return false; } }
        for (int i = 0; i < buildingReqsForRegionAssign.Count; i++) { if (!district.districtInfo.CheckForBuilding(buildingReqsForRegionAssign[i])) { return false; } }

        return true;
    }
    /// <summary>
    /// Only the first region-bonus entry is printed. When BonusProduction is among the required
    /// buildings and that first bonus is not None, the bonus is labelled as activated and
    /// BonusProduction is left out of the productions line. Example: buildings [BonusProduction, X]
    /// with bonus [B] print the activated-bonus line for B, then "Productions: X; ".
    /// </summary>
    public string GetAssignmentReqsText()
    {
        string text = "";

        if (regionBonusReqForRegionAssign.Count == 0 && buildingReqsForRegionAssign.Count == 0) { text += $"{ResourcesManager.Instance.GetLocilizedString("UI", "ReqsNone")}.\n"; }
        else
        {
            text += $"{ResourcesManager.Instance.GetLocilizedString("UI", "Reqs")}:\n";

            bool reqBonusProduction = false;
            if (buildingReqsForRegionAssign.Contains(E_Building.BonusProduction) && regionBonusReqForRegionAssign.Count > 0 && regionBonusReqForRegionAssign[0] != E_RegionBonus.None) { text += $"{ResourcesManager.Instance.GetLocilizedString("UI", "Activated Region Bonus")} ({ResourcesManager.Instance.GetRegionBonusInfo(regionBonusReqForRegionAssign[0]).GetRegionBonusLocalizedName})"; text += ";\n"; reqBonusProduction = true; }
            else if (regionBonusReqForRegionAssign.Count > 0) { text += $"{ResourcesManager.Instance.GetLocilizedString("UI", "Region Bonus")} ({ResourcesManager.Instance.GetRegionBonusInfo(regionBonusReqForRegionAssign[0]).GetRegionBonusLocalizedName})"; text += ";\n"; }

            // When BonusProduction is the only required building, the productions line is skipped
            // entirely, since the bonus line already covers it.
            if (buildingReqsForRegionAssign.Count > 0) { if (buildingReqsForRegionAssign.Count == 1 && buildingReqsForRegionAssign.Contains(E_Building.BonusProduction)) { } else { text += $"\n{ResourcesManager.Instance.GetLocilizedString("UI", "Productions")}: "; for (int i = 0; i < buildingReqsForRegionAssign.Count; i++) { if (!((buildingReqsForRegionAssign[i] == E_Building.BonusProduction) && reqBonusProduction)) { text += $"{ResourcesManager.Instance.GetBuildingInfo(buildingReqsForRegionAssign[i]).buildingName.GetLocalizedString()}; "; } } text += "\n"; } }
        }

        return text;
    }
    public string GetAssignmentEffectText()
    {
        // The table entry is formatted with a smart-string variable named "speed", filled from the
        // clamped ArtifactSearchSpeed.
        LocalizedString searchSpeedString = new LocalizedString() { TableReference = "UI", TableEntryReference = "Search Speed" };
        searchSpeedString["speed"] = new UnityEngine.Localization.SmartFormat.PersistentVariables.StringVariable() { Value = ArtifactSearchSpeed.ToString() };
        string searchSpeedText = searchSpeedString.GetLocalizedString() + ".\n";

        string text = $"{searchSpeedText}{ResourcesManager.Instance.GetLocilizedString("UI", "Effects (Governor)")}:\n{RegionBonusInfo.GetIncomeText(resourseChangesEveryTurnOnRegionAssign)}";
        // The healing line is added only for a nonzero value, with a plus sign only when positive.
        if (freeDefPointsHealEveryTurnOnRegionAssign != 0f) { text += $"{ResourcesManager.Instance.GetLocilizedString("UI", "Healing")} {(freeDefPointsHealEveryTurnOnRegionAssign > 0f ? "+" : "")}{freeDefPointsHealEveryTurnOnRegionAssign}"; }

        return text;
    }
    public string GetAssignmentWholeText(bool prefixNeeded = false)
    {
        string text = "";
        // Units that cannot be assigned get only the refusal text; requirements and effects are
        // not shown.
        if (!isAssignableInRegions) { text += $"{ResourcesManager.Instance.GetLocilizedString("UI", "Not assignable ever")}"; return text; }

        if (prefixNeeded) { text += $"{ResourcesManager.Instance.GetLocilizedString("UI", "Assignable")}. "; }
        text += $"{GetAssignmentReqsText()}\n{GetAssignmentEffectText()}";

        return text;
    }



    /// <summary>
    /// Random.Range with int arguments excludes the upper bound, so the index is always valid; an
    /// empty list plays nothing. Passing this lets the subtitle show the unit's name and icon.
    /// </summary>
    void PlayAudioLine(AudioSource audioSource, List<LocalizedAudioHolder> localizedAudioHolder)
    {
        if (localizedAudioHolder.Count == 0) { return; }

        localizedAudioHolder[Random.Range(0, localizedAudioHolder.Count)].PlayWithSubtitles(audioSource, this);
    }
    public void PlayUniversalAudioLine(AudioSource audioSource) { PlayAudioLine(audioSource, universalAudioLines); }
    public void PlayInBattleSpawnAudioLine(AudioSource audioSource) { PlayAudioLine(audioSource, inBattleSpawnAudioLines); }
    public void PlayDamageAudioLine(AudioSource audioSource) { PlayAudioLine(audioSource, damageAudioLines); }
    public void PlayHealAudioLine(AudioSource audioSource) { PlayAudioLine(audioSource, healAudioLines); }
    

    public bool CheckBuyingPossibility(Country country)
    {
        // Country access is checked first. An empty list admits everyone, a non-empty list admits
        // only the listed countries, and None in the list blocks all.
        if (allowedCountries.Contains(E_Country.None) || (allowedCountries.Count > 0 && (!allowedCountries.Contains(country.CountryType))))
        {
            Debug.Log("Стране, что запрашивает стоимость юнита, недоступен этот юнит!");
            return false;
        }

        for (int i = 0; i < buyingCost.Count; i++)
        {
            // The purchase fails if any resource amount would go below zero after adding its cost.
            // Example: 10 of a resource with a cost of -15 gives -5, so false.
            if (country.Resources[buyingCost[i].resourceToChange] + buyingCost[i].changesQuantity < 0) { return false; }
        }
        for (int i = 0; i < occupyingResources.Count; i++)
        {
            // The same test against the resource's Limit for the capacity the unit occupies.
            if (country.Resources[occupyingResources[i].resourceToChange].Limit + occupyingResources[i].changesQuantity < 0) { return false; }
        }

        return true;
    }

    /// <summary>
    /// Applies the changes without checking them, so CheckBuyingPossibility has to pass before this
    /// is called.
    /// </summary>
    public void BuyUnit(Country country)
    {
        for (int i = 0; i < buyingCost.Count; i++)
        {
            country.Resources[buyingCost[i].resourceToChange] += buyingCost[i].changesQuantity;
        }

        for (int i = 0; i < occupyingResources.Count; i++)
        {
            country.Resources[occupyingResources[i].resourceToChange].Limit += occupyingResources[i].changesQuantity;
        }

        country.Army.Units.Add(CreateUnitInstance());
        Debug.Log("Добавили юнита в армию. Армия: " + country.Army.Units.Count);
    }

    /// <summary>
    /// Throws InvalidOperationException when the definition has no valid Id or no type reference;
    /// otherwise the new Unit is initialized with this definition's Id, which links it back to this
    /// asset.
    /// </summary>
    public virtual Unit CreateUnitInstance()
    {
        if (!Id.IsValid)
        {
            throw new System.InvalidOperationException($"{name} has no valid GameId.");
        }

        if (runtimeType == null)
        {
            throw new System.InvalidOperationException($"{name} has no runtime Unit type.");
        }

        Unit unit = runtimeType.CreateInstance();
        unit.Initialize(Id);
        return unit;
    }

    protected void SetRuntimeType(System.Type type)
    {
        // Creates the type reference lazily when it is null, so Set always has an object to write
        // to.
        runtimeType ??= new UnitRuntimeTypeReference();
        runtimeType.Set(type);
    }

    #endregion

    /// <summary>
    /// Editor-side validation: problems are logged against this asset instead of thrown; the early
    /// return keeps a null reference from reaching TryGetValidationError.
    /// </summary>
    protected override void OnValidate()
    {
        base.OnValidate();

        if (runtimeType == null)
        {
            Debug.LogError($"{name}: a runtime Unit type is required.", this);
            return;
        }

        // The error text is logged when TryGetValidationError returns false.
        if (!runtimeType.TryGetValidationError(out string error))
        {
            Debug.LogError($"{name}: invalid runtime Unit type. {error}", this);
        }
    }

    /// <summary>
    /// Free and temporary units are removed with no resource changes. Other units give back their
    /// occupied Limit, and when returnCost is true they also get the buying cost back by
    /// subtracting it. Example: a cost of -20 subtracted gives +20.
    /// </summary>
    public void DeleteUnit(Country country, Unit unit, bool returnCost, bool cycle)
    {
        if (unit.IsFreeUnit || unit.IsTemporaryUnit) { country.Army.Units.Remove(unit); Debug.Log("Удалили бесплатного (или временного) юнита из армии."); return; }

        for (int i = 0; i < occupyingResources.Count; i++)
        {
            country.Resources[occupyingResources[i].resourceToChange].Limit -= occupyingResources[i].changesQuantity;
        }

        if (returnCost) { for (int i = 0; i < buyingCost.Count; i++) { country.Resources[buyingCost[i].resourceToChange] -= buyingCost[i].changesQuantity; } }

        // With cycle true the list is left unchanged and the caller removes the unit, so a loop
        // over Army.Units is not disrupted by changes made during it.
        if (!cycle) { Debug.Log("Ща Удалим юнита из армии. Армия: " + country.Army.Units.Count); country.Army.Units.Remove(unit); Debug.Log("Удалили юнита из армии. Армия: " + country.Army.Units.Count); }
        else { Debug.Log("Не изменяем коллекицю, если удаляем юнитов в цикле. Делаем извне."); }
    }
}


/// <summary>
/// Pairs a localized voice clip with subtitles, each with optional runtime overrides, for
/// PlayWithSubtitles.
/// </summary>
[System.Serializable]
public struct LocalizedAudioHolder
{
    /// <summary>
    /// Subtitle display time used when there is no clip: 3 seconds by default and never more than
    /// 15.
    /// </summary>
    const float DefaultSubtitleOnlyDuration = 3f;
    const float MaxSubtitleOnlyDuration = 15f;

    #region Field
    public LocalizedAudioClip audioClip;
    public List<RuntimeLocalizedAudioClip> runtimeAudioClips;
    public LocalizedString subtitles;
    public ModLocalizedString runtimeSubtitles;
    public float runtimeSubtitleDuration;
    #endregion

    #region Functions
    /// <summary>
    /// &amp;&amp; binds tighter than ||, so this is true for a non-empty runtime clip list or for
    /// any runtime subtitles.
    /// </summary>
    public bool HasRuntimeContent => runtimeAudioClips != null && runtimeAudioClips.Count > 0 || runtimeSubtitles != null;
    /// <summary>
    /// Runtime clips come first; only when none is chosen is the serialized localized clip loaded
    /// with LoadAsset. Returns null when neither exists.
    /// </summary>
    public AudioClip SelectAudioClip()
    {
        AudioClip runtimeClip = RuntimeLocalizedAudioClip.SelectClip(runtimeAudioClips);
        if (runtimeClip != null)
        {
            return runtimeClip;
        }

        return audioClip != null ? audioClip.LoadAsset() : null;
    }

    /// <summary>
    /// Volume comes from the current profile's dialog setting on each play. The clip is returned
    /// even when audioSource is null, so subtitle timing can still use its length.
    /// </summary>
    UnityEngine.AudioClip Play(AudioSource audioSource)
    {
        AudioClip clip = SelectAudioClip();
        if (clip != null && audioSource != null)
        {
            audioSource.clip = clip;
            audioSource.volume = MainMenuManager.currentProfile.settings.audioSettings.dialogsVolume;
            audioSource.Play();
        }
        return clip;
    }

    public string GetSubtitleText()
    {
        if (runtimeSubtitles != null)
        {
            return runtimeSubtitles.GetLocalizedString();
        }

        // Runtime subtitles win; an unset or empty LocalizedString gives an empty string, and
        // PlayWithSubtitles then shows nothing.
        return subtitles == null || subtitles.IsEmpty ? string.Empty : subtitles.GetLocalizedString();
    }

    /// <summary>
    /// A clip's own length is used uncapped. Without a clip, a positive runtimeSubtitleDuration is
    /// used up to 15 seconds, otherwise 3. Examples: 20 gives 15, 0 gives 3.
    /// </summary>
    public float GetSubtitleDuration(AudioClip clip)
    {
        if (clip != null)
        {
            return clip.length;
        }

        return Mathf.Min(runtimeSubtitleDuration > 0f ? runtimeSubtitleDuration : DefaultSubtitleOnlyDuration, MaxSubtitleOnlyDuration);
    }

    /// <summary>
    /// Returns the event from SubtitlesManager, or null when there is no subtitle text. With a null
    /// unitInfo the subtitle has no speaker name and no icon.
    /// </summary>
    public UnityEvent PlayWithSubtitles(AudioSource audioSource, UnitInfo unitInfo)
    {
        AudioClip clip = Play(audioSource);
        string subtitlesText = GetSubtitleText();
        if (!string.IsNullOrEmpty(subtitlesText))
        {
            float subtitleDuration = GetSubtitleDuration(clip);
            return unitInfo != null
                ? SubtitlesManager.Instance.PlaySubtitle(unitInfo.UnitName, subtitlesText, unitInfo.Icon, subtitleDuration)
                : SubtitlesManager.Instance.PlaySubtitle("", subtitlesText, null, subtitleDuration);
        }
        return null;
    }
    #endregion
}

/// <summary>
/// Serializable pair of a value with a string label, which defaults to "variable".
/// </summary>
[System.Serializable]
public class string_T_mapper<T>
{
    public T variable;
    public string stringVar = "variable";
}
