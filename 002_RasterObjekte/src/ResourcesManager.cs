/*
 * Holds the game's inspector-assigned data lists and answers lookups on them. It also publishes
 * the last instance to run Awake as a static singleton. Enum-keyed lookups scan their lists in
 * order, while GameId lookups use dictionaries that Awake builds from the serialized lists.
 * Runtime registrations extend those dictionaries until ClearRuntimeUnitInfos rebuilds them from
 * the built-in list alone. Default tag getters try an inspector-assigned mod field first, then
 * fall back to scanning the unit infos.
 */
using System.Collections.Generic;
using UnityEngine.Localization;
using UnityEngine;

#region Helper Classes
/// <summary>
/// Pairs an enum value with a LocalizedString so the inspector can map each value to a translated
/// text. GetLeaderName scans a list of these pairs.
/// </summary>
[System.Serializable]
public class enum_localizedString<TEnum> where TEnum : System.Enum
{
    public TEnum enumVariable;
    public LocalizedString localizedString;
}
#endregion

public class ResourcesManager : MonoBehaviour
{
    public static ResourcesManager Instance => instance;
    /// <summary>
    /// Set in Awake and null before it runs. A second instance overwrites it.
    /// </summary>
    private static ResourcesManager instance;

    [SerializeField] private List<RegionBonusInfo> regionBonuses;
    [SerializeField] private List<BuildingInfo> buildingsInfos;
    [SerializeField] private List<UnitInfo> unitInfos;
    [SerializeField] private List<ItemSO> itemInfos;
    [SerializeField] private List<ItemSO> artifactsInfos;
    [SerializeField] private List<RegionTagSO> regionTagInfos;
    [SerializeField] public GameObject unitInfoPrefab;
    [SerializeField] private GameObject characterAssignmentMapPrefab;

    /// <summary>
    /// The enum-keyed lookups below fall back to the first entry, so each of these lists needs at
    /// least one entry.
    /// </summary>
    [SerializeField] private List<enum_string_image<E_Resource>> resources;
    [SerializeField] private List<enum_string_image<E_Country>> countries;
    [SerializeField] private List<enum_string_image<E_UnitClassification>> unitClassifications;

    [Header("Mod Defaults")]
    [SerializeField] private CharacterTagSO modTag;
    private CharacterTagSO runtimeModCharacterTag;
    [SerializeField] private ClassificationTagSO modHeroClassTag;
    [SerializeField] private VariationTagSO modBasicVariationTag;
    [SerializeField] private AffiliationTagSO modRoninAffiliationTag;
    [SerializeField] private List<AffiliationTagSO> modCountryAffiliationTags;
    [SerializeField] private Sprite basicAttackSprite;
    [SerializeField] private Sprite missedAssetLeaderArtFallback;
    [SerializeField] private Sprite missedAssetLeaderIconFallback;

    [Header("Other")]
    [SerializeField] private List<AudioClip> commonButtonClickSounds; // Sounds for things like a general switch button, or next/last button
    public List<AudioClip> CommonButtonClickSounds { get => commonButtonClickSounds; set => commonButtonClickSounds = value; }
    [SerializeField] private List<Banter> startBanters;
    /// <summary>
    /// Holds the built-in unit infos plus any added through RegisterRuntimeUnitInfo. The first
    /// entry for an ID wins, and later duplicates are rejected.
    /// </summary>
    private readonly Dictionary<GameId, UnitInfo> unitInfosById = new Dictionary<GameId, UnitInfo>();
    private readonly Dictionary<GameId, RegionTagSO> regionTagsById = new Dictionary<GameId, RegionTagSO>();
    private readonly List<Banter> runtimeStartBanters = new List<Banter>();
    private readonly List<Banter> allStartBanters = new List<Banter>();
    /// <summary>
    /// Starts true so the first read of StartBanters builds the combined list.
    /// </summary>
    private bool startBantersDirty = true;
    [SerializeField] private GameObject attentionSign;
    [SerializeField] private GameObject attentionSignBattle;
    [SerializeField] private ConfirmBox confirmBoxPrefab;
    [SerializeField] private CharacterDialogView characterDialogView;

    [SerializeField] private List<enum_localizedString<E_Leader>> leaderNames;

    // Parameterless getters/setters
    public List<BuildingInfo> BuildingsInfos => buildingsInfos;
    public List<UnitInfo> UnitInfos => unitInfos;
    public GameObject CharacterAssignmentMapPrefab => characterAssignmentMapPrefab;
    /// <summary>
    /// Returns the same list instance on every read until a register or clear call marks it dirty.
    /// </summary>
    public List<Banter> StartBanters
    {
        get
        {
            // Serialized banters come first, followed by the banters registered
            // at runtime; the combined list is rebuilt only after a change.
            if (startBantersDirty)
            {
                allStartBanters.Clear();
                if (startBanters != null)
                {
                    allStartBanters.AddRange(startBanters);
                }
                allStartBanters.AddRange(runtimeStartBanters);
                startBantersDirty = false;
            }

            return allStartBanters;
        }
    }
    public GameObject AttentionSign => attentionSign;
    public GameObject AttentionSignBattle => attentionSignBattle;
    public ConfirmBox ConfirmBoxPrefab => confirmBoxPrefab;
    public CharacterDialogView CharacterDialogView => characterDialogView;
    public List<ItemSO> ItemInfos { get => itemInfos; set => itemInfos = value; }
    public List<ItemSO> ArtifactsInfos { get => artifactsInfos; set => artifactsInfos = value; }
    public IReadOnlyList<RegionTagSO> RegionTagInfos => regionTagInfos;
    public Sprite BasicAttackSprite => basicAttackSprite;
    public Sprite MissedAssetLeaderArtFallback => missedAssetLeaderArtFallback;
    public Sprite MissedAssetLeaderIconFallback => missedAssetLeaderIconFallback;

    /// <summary>
    /// Returns the first matching entry's text, or the placeholder "..." when the leader has no
    /// entry.
    /// </summary>
    public string GetLeaderName(E_Leader leaderType)
    {
        for (int i = 0; i < leaderNames.Count; i++)
        {
            if (leaderType == leaderNames[i].enumVariable)
            {
                return leaderNames[i].localizedString.GetLocalizedString();
            }
        }

        return "...";
    }

    public enum_string_image<E_Resource> GetResourceInfo(E_Resource resource)
    {
        for (int i = 0; i < resources.Count; i++)
        {
            if (resources[i].enumVariable == resource)
            {
                return resources[i];
            }
        }
        // Unlike the building and bonus lookups, a miss here logs an error and returns the first
        // entry instead of null.
        Debug.LogError("returning 0 resource!");
        return resources[0];
    }

    public enum_string_image<E_Country> GetCountryInfo(E_Country country)
    {
        for (int i = 0; i < countries.Count; i++)
        {
            if (countries[i].enumVariable == country)
            {
                return countries[i];
            }
        }
        Debug.LogError("returning 0 country!");
        return countries[0];
    }

    public enum_string_image<E_UnitClassification> GetUnitClassificationInfo(E_UnitClassification uc)
    {
        for (int i = 0; i < unitClassifications.Count; i++)
        {
            if (unitClassifications[i].enumVariable == uc)
            {
                return unitClassifications[i];
            }
        }
        Debug.LogError("returning 0 uc!");
        return unitClassifications[0];
    }

    public BuildingInfo GetBuildingInfo(E_Building seekingBuilding)
    {
        for (int i = 0; i < buildingsInfos.Count; i++)
        {
            if (buildingsInfos[i].buildingType == seekingBuilding)
            {
                return buildingsInfos[i];
            }
        }
        // Callers get null for an unlisted building type.
        Debug.LogError("returning null building!");
        return null;
    }

    public RegionBonusInfo GetRegionBonusInfo(E_RegionBonus seekingBonus)
    {
        for (int i = 0; i < regionBonuses.Count; i++)
        {
            if (regionBonuses[i].GetRegionBonusType == seekingBonus)
            {
                return regionBonuses[i];
            }
        }
        Debug.LogError("returning null!");
        return null;
    }

    /// <summary>
    /// Logs an error and returns null on a miss. Use TryGetUnitInfo where a missing ID is expected.
    /// </summary>
    public UnitInfo GetUnitInfo(GameId seekingUnit)
    {
        if (TryGetUnitInfo(seekingUnit, out UnitInfo unitInfo))
        {
            return unitInfo;
        }

        Debug.LogError($"No UnitInfo is registered for '{seekingUnit}'.");
        return null;
    }

    public bool TryGetUnitInfo(GameId seekingUnit, out UnitInfo unitInfo)
    {
        return unitInfosById.TryGetValue(seekingUnit, out unitInfo);
    }

    /// <summary>
    /// The null-conditional yields null, after the error log from GetUnitInfo, when the ID is not
    /// registered.
    /// </summary>
    public Unit CreateUnit(GameId definitionId)
    {
        return GetUnitInfo(definitionId)?.CreateUnitInstance();
    }

    public RegionTagSO GetRegionTag(GameId tagId)
    {
        if (TryGetRegionTag(tagId, out RegionTagSO tag))
        {
            return tag;
        }

        Debug.LogError($"No RegionTagSO is registered for '{tagId}'.");
        return null;
    }

    public bool TryGetRegionTag(GameId tagId, out RegionTagSO tag)
    {
        return regionTagsById.TryGetValue(tagId, out tag);
    }

    public ItemDefinition GetItemDefinition(GameId itemId)
    {
        if (TryGetItemDefinition(itemId, out ItemDefinition definition))
        {
            return definition;
        }

        Debug.LogError($"No ItemSO is registered for '{itemId}'.");
        return null;
    }

    /// <summary>
    /// Item lists are searched before artifact lists, so an ID present in both resolves from the
    /// items.
    /// </summary>
    public bool TryGetItemDefinition(GameId itemId, out ItemDefinition definition)
    {
        definition = null;
        if (!itemId.IsValid)
        {
            return false;
        }

        // The private overload stops at the first item with a matching ID even when its definition
        // is null. For example, if ID X sits in itemInfos with a null definition and in
        // artifactsInfos with a definition, the first call returns false and the second returns
        // the artifact's definition.
        if (TryGetItemDefinition(itemInfos, itemId, out definition)
            || TryGetItemDefinition(artifactsInfos, itemId, out definition))
        {
            return true;
        }

        return false;
    }

    private static bool TryGetItemDefinition(
        IReadOnlyList<ItemSO> itemList,
        GameId itemId,
        out ItemDefinition definition
    )
    {
        definition = null;
        if (itemList == null)
        {
            return false;
        }

        for (int i = 0; i < itemList.Count; i++)
        {
            ItemSO item = itemList[i];
            if (item != null && item.Id == itemId)
            {
                definition = item.itemDefinition;
                // A matching item whose definition is null counts as not found for this list.
                return definition != null;
            }
        }

        return false;
    }

    /// <summary>
    /// Rejects an invalid ID, a null info, an info whose own ID differs, and any ID already
    /// present. Built-in units therefore cannot be replaced at runtime, and a runtime ID cannot be
    /// registered twice.
    /// </summary>
    public bool RegisterRuntimeUnitInfo(GameId definitionId, UnitInfo unitInfo)
    {
        if (!definitionId.IsValid || unitInfo == null)
        {
            Debug.LogError("Tried to register a runtime unit with an invalid ID or null UnitInfo.");
            return false;
        }

        if (unitInfo.Id != definitionId)
        {
            Debug.LogError($"Runtime UnitInfo ID '{unitInfo.Id}' does not match registration ID '{definitionId}'.", unitInfo);
            return false;
        }

        if (unitInfosById.ContainsKey(definitionId))
        {
            Debug.LogError($"Duplicate UnitInfo ID '{definitionId}'.", unitInfo);
            return false;
        }

        unitInfosById.Add(definitionId, unitInfo);
        return true;
    }

    /// <summary>
    /// Clears the runtime start banters too, then rebuilds the unit registry from the serialized
    /// list, which drops every runtime unit registration.
    /// </summary>
    public void ClearRuntimeUnitInfos()
    {
        ClearRuntimeStartBanters();
        RebuildUnitInfoRegistry();
    }

    public void RegisterRuntimeStartBanter(Banter banter)
    {
        if (banter == null)
        {
            return;
        }

        runtimeStartBanters.Add(banter);
        startBantersDirty = true;
    }

    public void ClearRuntimeStartBanters()
    {
        runtimeStartBanters.Clear();
        startBantersDirty = true;
    }

    /// <summary>
    /// Null entries, invalid IDs and repeated IDs are logged and skipped, so the first occurrence
    /// of an ID in the list is kept. If the list itself is null, the registry stays empty.
    /// </summary>
    private void RebuildUnitInfoRegistry()
    {
        unitInfosById.Clear();

        if (unitInfos == null)
        {
            Debug.LogError("ResourcesManager has no built-in UnitInfo list.", this);
            return;
        }

        foreach (UnitInfo unitInfo in unitInfos)
        {
            if (unitInfo == null)
            {
                Debug.LogError("ResourcesManager contains a null UnitInfo entry.", this);
                continue;
            }

            if (!unitInfo.Id.IsValid)
            {
                Debug.LogError($"UnitInfo '{unitInfo.name}' has no valid GameId.", unitInfo);
                continue;
            }

            if (unitInfosById.ContainsKey(unitInfo.Id))
            {
                Debug.LogError($"Duplicate built-in UnitInfo ID '{unitInfo.Id}'.", unitInfo);
                continue;
            }

            unitInfosById.Add(unitInfo.Id, unitInfo);
        }
    }

    /// <summary>
    /// Same rules as the unit registry, except that a null list leaves it empty without logging.
    /// </summary>
    private void RebuildRegionTagRegistry()
    {
        regionTagsById.Clear();

        if (regionTagInfos == null)
        {
            return;
        }

        foreach (RegionTagSO tag in regionTagInfos)
        {
            if (tag == null)
            {
                Debug.LogError("ResourcesManager contains a null RegionTagSO entry.", this);
                continue;
            }

            if (!tag.Id.IsValid)
            {
                Debug.LogError($"RegionTagSO '{tag.name}' has no valid GameId.", tag);
                continue;
            }

            if (regionTagsById.ContainsKey(tag.Id))
            {
                Debug.LogError($"Duplicate RegionTagSO ID '{tag.Id}'.", tag);
                continue;
            }

            regionTagsById.Add(tag.Id, tag);
        }
    }

    /// <summary>
    /// Tries the mod field, then a class tag whose asset name is exactly "Hero", then the class tag
    /// of any unit classified as Hero. Null means none was found.
    /// </summary>
    public ClassificationTagSO GetDefaultHeroClassTag()
    {
        if (modHeroClassTag != null)
        {
            return modHeroClassTag;
        }

        foreach (UnitInfo unitInfo in unitInfos)
        {
            if (unitInfo != null
                && unitInfo.CharacterClassTag != null
                && unitInfo.CharacterClassTag.name == "Hero")
            {
                return unitInfo.CharacterClassTag;
            }
        }

        foreach (UnitInfo unitInfo in unitInfos)
        {
            if (unitInfo != null
                && unitInfo.UnitClassification == E_UnitClassification.Hero
                && unitInfo.CharacterClassTag != null)
            {
                return unitInfo.CharacterClassTag;
            }
        }

        return null;
    }

    /// <summary>
    /// Tries the mod field, then a variant tag whose asset name is exactly "Basic", then the first
    /// unit with any variant tag. For example, with units [A tagged "Elite", B tagged "Basic"] it
    /// returns B's tag, and without B it returns "Elite".
    /// </summary>
    public VariationTagSO GetDefaultBasicVariationTag()
    {
        if (modBasicVariationTag != null)
        {
            return modBasicVariationTag;
        }

        foreach (UnitInfo unitInfo in unitInfos)
        {
            if (unitInfo != null
                && unitInfo.VariantTag != null
                && unitInfo.VariantTag.name == "Basic")
            {
                return unitInfo.VariantTag;
            }
        }

        foreach (UnitInfo unitInfo in unitInfos)
        {
            if (unitInfo != null
                && unitInfo.VariantTag != null)
            {
                return unitInfo.VariantTag;
            }
        }

        return null;
    }

    /// <summary>
    /// Tries the dedicated mod field, then the mod country tags whose origin is Ronin, then the
    /// affiliation tag of the first Ronin unit.
    /// </summary>
    public AffiliationTagSO GetDefaultRoninAffiliationTag()
    {
        if (modRoninAffiliationTag != null)
        {
            return modRoninAffiliationTag;
        }

        if (modCountryAffiliationTags != null)
        {
            foreach (AffiliationTagSO tag in modCountryAffiliationTags)
            {
                if (tag != null && tag.OriginCountry == E_Country.Ronin)
                {
                    return tag;
                }
            }
        }

        foreach (UnitInfo unitInfo in unitInfos)
        {
            if (unitInfo != null
                && unitInfo.OriginCountry == E_Country.Ronin
                && unitInfo.AffiliationTag != null)
            {
                return unitInfo.AffiliationTag;
            }
        }

        return null;
    }

    public AffiliationTagSO GetAffiliationTag(E_Country country)
    {
        // Ronin goes through its own getter so that modRoninAffiliationTag takes priority over the
        // country list.
        if (country == E_Country.Ronin)
        {
            return GetDefaultRoninAffiliationTag();
        }

        if (modCountryAffiliationTags != null)
        {
            foreach (AffiliationTagSO tag in modCountryAffiliationTags)
            {
                if (tag != null && tag.OriginCountry == country)
                {
                    return tag;
                }
            }
        }

        foreach (UnitInfo unitInfo in unitInfos)
        {
            if (unitInfo != null
                && unitInfo.OriginCountry == country
                && unitInfo.AffiliationTag != null)
            {
                return unitInfo.AffiliationTag;
            }
        }

        return null;
    }

    public CharacterTagSO GetRuntimeModCharacterTag()
    {
        return modTag;
    }

    /// <summary>
    /// Builds a new LocalizedString from a table name and entry key on every call and resolves it
    /// synchronously. The static GetLocalizedString below does the same without needing an
    /// instance.
    /// </summary>
    public string GetLocilizedString(string table, string entry)
    {
        LocalizedString copiedText = new LocalizedString();
        copiedText.TableReference = table;
        copiedText.TableEntryReference = entry;

        return copiedText.GetLocalizedString();
    }

    public static string GetLocalizedString(string table, string entry)
    {
        LocalizedString copiedText = new LocalizedString();
        copiedText.TableReference = table;
        copiedText.TableEntryReference = entry;

        return copiedText.GetLocalizedString();
    }

    #region Unity Functions
    /// <summary>
    /// The registries are built here, so other components can look up IDs from their Start onward,
    /// because Unity runs all Awake calls in a scene before any Start.
    /// </summary>
    private void Awake()
    {
        instance = this;
        RebuildUnitInfoRegistry();
        RebuildRegionTagRegistry();
    }
    private void Start()
    {
        
    }
    private void Update()
    {

    }
    #endregion
}
