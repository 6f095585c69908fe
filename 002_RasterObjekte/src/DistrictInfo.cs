/*
 * Stores the state of one map region: owner, buildings, tags, a random region bonus, how far the
 * artifact and item search has got, and three character slots (governor, searcher, hospital). Each
 * slot keeps an optional GameId, a lazily resolved Unit cache and a turn delay. Newtonsoft JSON
 * saves the private fields, and OnDeserialized cleans them after loading. The owner and the
 * District link are not saved and have to be set again. AddRegion and LooseRegion switch building
 * and bonus effects on and off as ownership changes. Maintenance runs the per-turn gold, bonus,
 * building and assignment steps, and GetResourceIncomeValuePerTurns sums the same income sources
 * to predict a turn.
 */
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using Newtonsoft.Json;
using UnityEngine;

public class DistrictInfo
{
    /// <summary>
    /// Stays -1 until the District-based constructor or the RegionId setter assigns a real id.
    /// </summary>
    private int regionId = -1;
    private string districtName;
    private List<Building> buildings = new List<Building>();
    private List<GameId> regionTagIds = new List<GameId>();
    private List<GameId> artifactIds = new List<GameId>();
    private List<GameId> itemIds = new List<GameId>();

    /// <summary>
    /// Not serialized. LooseRegion and Maintenance dereference holder without a null check, so they
    /// need an owner to be set.
    /// </summary>
    [JsonIgnore]
    public Country holder; //Current holder
    [JsonIgnore]
    public District districtFunc;

    /// <summary>
    /// Turns left before each slot's assignment takes effect. The slot setters reset these to 0
    /// whenever the slot is cleared.
    /// </summary>
    private int governorAssignmentTurnsDelayRemaining;
    private int searcherAssignmentTurnsDelayRemaining;
    private int hospitalAssignmentTurnsDelayRemaining;

    private float artifactSearchProgress;
    private float artifactSearchRequired;
    /// <summary>
    /// Number of regular items already found. Every write path clamps it to between 0 and
    /// ItemIds.Count.
    /// </summary>
    private int discoveredRegularItemCount;
    private bool artifactDiscovered;

    /// <summary>
    /// JsonProperty is needed so these private fields get saved. The converter handles the nullable
    /// GameId.
    /// </summary>
    [JsonProperty, JsonConverter(typeof(OptionalGameIdJsonConverter))]
    private GameId? assignedGovernor;
    [JsonProperty, JsonConverter(typeof(OptionalGameIdJsonConverter))]
    private GameId? assignedSearcher;
    [JsonProperty, JsonConverter(typeof(OptionalGameIdJsonConverter))]
    private GameId? assignedHospitalResident;

    /// <summary>
    /// Runtime-only cache of the Unit for each slot. It is rebuilt from the stored id on demand and
    /// cleared whenever the id changes or a save is loaded.
    /// </summary>
    [JsonIgnore]
    private Unit _assignedGovernorCached;
    [JsonIgnore]
    private Unit _assignedSearcherCached;
    [JsonIgnore]
    private Unit _assignedHospitalResidentCached;

    /// <summary>
    /// Checks the slots in the fixed order governor, searcher, hospital, and the first match wins.
    /// On no match the out value is still Governor, so callers must rely on the return value. A
    /// null character never matches.
    /// </summary>
    public bool CheckCharacter(
        Unit character,
        out CharacterRegionAssignment assignment)
    {
        if (MatchesAssignment(character, assignedGovernor))
        {
            assignment = CharacterRegionAssignment.Governor;
            return true;
        }

        if (MatchesAssignment(character, assignedSearcher))
        {
            assignment = CharacterRegionAssignment.Searcher;
            return true;
        }

        if (MatchesAssignment(character, assignedHospitalResident))
        {
            assignment = CharacterRegionAssignment.Hospital;
            return true;
        }

        assignment = CharacterRegionAssignment.Governor;
        return false;
    }

    /// <summary>
    /// Clears only the first slot that matches, through the property setter, so the cache and delay
    /// of that slot are reset too. A character found in no slot only produces a warning.
    /// </summary>
    public void RemoveCharacter(Unit character)
    {
        if (MatchesAssignment(character, assignedGovernor))
        {
            AssignedGovernor = null;
            return;
        }
        if (MatchesAssignment(character, assignedSearcher))
        {
            AssignedSearcher = null;
            return;
        }
        if (MatchesAssignment(character, assignedHospitalResident))
        {
            AssignedHospitalResident = null;
            return;
        }

        Debug.LogWarning("Tried to remove character that is not assigned");
    }

    /// <summary>
    /// Linear scan over every district in the current session. It returns the first district where
    /// the unit holds any slot, or a result with isInRegion false.
    /// </summary>
    public static RegionPlacementInfo FindRegionPlacementInfoForCharacter(
        Unit unit)
    {
        foreach (DistrictInfo district in GameManager.Instance.gameSession
                     .DistrictsInfos)
        {
            if (district.CheckCharacter(unit, out CharacterRegionAssignment assignment))
            {
                var placementInfo = new RegionPlacementInfo();
                placementInfo.isInRegion = true;
                placementInfo.regionId = district.RegionId;
                placementInfo.characterRegionAssignment = assignment;
                return placementInfo;
            }
        }

        return new RegionPlacementInfo() { isInRegion = false };
    }

    [JsonIgnore]
    public GameId? AssignedGovernor
    {
        // Invalid ids come back as null, so callers only ever see a valid id or null.
        get => assignedGovernor.ValidOrNull();
        set
        {
            // The cache is dropped before the id changes, so the next AssignedGovernorCached read
            // resolves the new character.
            _assignedGovernorCached = null;
            assignedGovernor = value.ValidOrNull();
            // A valid new assignment keeps the current delay. SetAssignment then overwrites it
            // with the requested one.
            if (!assignedGovernor.HasValidValue())
            {
                governorAssignmentTurnsDelayRemaining = 0;
            }
        }
    }

    [JsonIgnore]
    public Unit AssignedGovernorCached
    {
        // Returns the cached Unit while its DefinitionId still matches the slot id. Otherwise it
        // looks the character up again.
        get =>
            ResolveAssignedCharacter(AssignedGovernor, ref _assignedGovernorCached);
        private set => _assignedGovernorCached = value;
    }

    [JsonIgnore]
    public GameId? AssignedSearcher
    {
        get => assignedSearcher.ValidOrNull();
        set
        {
            _assignedSearcherCached = null;
            assignedSearcher = value.ValidOrNull();
            if (!assignedSearcher.HasValidValue())
            {
                searcherAssignmentTurnsDelayRemaining = 0;
            }
        }
    }

    [JsonIgnore]
    public Unit AssignedSearcherCached
    {
        get =>
            ResolveAssignedCharacter(AssignedSearcher, ref _assignedSearcherCached);
        private set => _assignedSearcherCached = value;
    }

    [JsonIgnore]
    public GameId? AssignedHospitalResident
    {
        get => assignedHospitalResident.ValidOrNull();
        set
        {
            _assignedHospitalResidentCached = null;
            assignedHospitalResident = value.ValidOrNull();
            if (!assignedHospitalResident.HasValidValue())
            {
                hospitalAssignmentTurnsDelayRemaining = 0;
            }
        }
    }

    [JsonIgnore]
    public Unit AssignedHospitalResidentCached
    {
        get =>
            ResolveAssignedCharacter(AssignedHospitalResident, ref _assignedHospitalResidentCached);
        private set => _assignedHospitalResidentCached = value;
    }

    /// <summary>
    /// Newtonsoft calls this after populating the object from a save.
    /// </summary>
    [OnDeserialized]
    private void OnDeserialized(StreamingContext context)
    {
        NormalizeAssignments();
    }

    /// <summary>
    /// Drops invalid ids, empties the caches and clamps numbers loaded from a save. The item count
    /// clamp uses ItemIds, which builds an empty list if none was loaded, so a missing list forces
    /// the count to 0.
    /// </summary>
    private void NormalizeAssignments()
    {
        assignedGovernor = assignedGovernor.ValidOrNull();
        assignedSearcher = assignedSearcher.ValidOrNull();
        assignedHospitalResident = assignedHospitalResident.ValidOrNull();
        _assignedGovernorCached = null;
        _assignedSearcherCached = null;
        _assignedHospitalResidentCached = null;
        governorAssignmentTurnsDelayRemaining =
            Mathf.Max(0, governorAssignmentTurnsDelayRemaining);
        searcherAssignmentTurnsDelayRemaining =
            Mathf.Max(0, searcherAssignmentTurnsDelayRemaining);
        hospitalAssignmentTurnsDelayRemaining =
            Mathf.Max(0, hospitalAssignmentTurnsDelayRemaining);
        artifactSearchProgress = Mathf.Max(0f, artifactSearchProgress);
        artifactSearchRequired = Mathf.Max(0f, artifactSearchRequired);
        discoveredRegularItemCount = Mathf.Clamp(
            discoveredRegularItemCount,
            0,
            ItemIds.Count);
    }

    /// <summary>
    /// Matching is by the unit's DefinitionId, not by object reference. An invalid or empty slot
    /// never matches.
    /// </summary>
    private static bool MatchesAssignment(Unit character, GameId? assignment)
    {
        return character != null
               && assignment.HasValidValue()
               && character.DefinitionId == assignment.Value;
    }

    /// <summary>
    /// The cache is passed by ref, so each property keeps its own cached Unit. If GameManager or
    /// the session is missing, null is both cached and returned, and the next call tries the lookup
    /// again.
    /// </summary>
    private static Unit ResolveAssignedCharacter(GameId? assignment, ref Unit cachedUnit)
    {
        GameId? validAssignment = assignment.ValidOrNull();
        if (!validAssignment.HasValidValue())
        {
            cachedUnit = null;
            return null;
        }

        if (cachedUnit != null && cachedUnit.DefinitionId == validAssignment.Value)
        {
            return cachedUnit;
        }

        cachedUnit = GameManager.Instance?.gameSession?.GetCharacter(validAssignment);
        return cachedUnit;
    }

    public int RegionId
    {
        get => regionId;
        set => regionId = value;
    }
    public string DistrictName
    {
        get => districtName;
        set => districtName = value;
    }
    public List<GameId> RegionTagIds
    {
        // The list getters lazily create empty lists and the setters swap null for an empty list,
        // so callers never receive null.
        get => regionTagIds ??= new List<GameId>();
        set => regionTagIds = value ?? new List<GameId>();
    }

    public List<GameId> ArtifactIds
    {
        get => artifactIds ??= new List<GameId>();
        set => artifactIds = value ?? new List<GameId>();
    }

    public List<GameId> ItemIds
    {
        get => itemIds ??= new List<GameId>();
        set => itemIds = value ?? new List<GameId>();
    }

    public int GovernorAssignmentTurnsDelayRemaining
    {
        // Clamped on both read and write, so a negative delay from any source reads as 0.
        get => Mathf.Max(0, governorAssignmentTurnsDelayRemaining);
        set => governorAssignmentTurnsDelayRemaining = Mathf.Max(0, value);
    }

    public int SearcherAssignmentTurnsDelayRemaining
    {
        get => Mathf.Max(0, searcherAssignmentTurnsDelayRemaining);
        set => searcherAssignmentTurnsDelayRemaining = Mathf.Max(0, value);
    }

    public int HospitalAssignmentTurnsDelayRemaining
    {
        get => Mathf.Max(0, hospitalAssignmentTurnsDelayRemaining);
        set => hospitalAssignmentTurnsDelayRemaining = Mathf.Max(0, value);
    }

    public float ArtifactSearchProgress
    {
        get => Mathf.Max(0f, artifactSearchProgress);
        set => artifactSearchProgress = Mathf.Max(0f, value);
    }

    /// <summary>
    /// The raw value is returned. A value of 0 means no requirement has been set yet, which the
    /// methods below treat as "use a default".
    /// </summary>
    public float ArtifactSearchRequired
    {
        get => artifactSearchRequired;
        set => artifactSearchRequired = Mathf.Max(0f, value);
    }

    public int DiscoveredRegularItemCount
    {
        // The clamp depends on the current ItemIds count. For example, with 3 item ids, setting 5
        // stores 3, and reading after the list shrinks to 2 returns 2.
        get => Mathf.Clamp(discoveredRegularItemCount, 0, ItemIds.Count);
        set => discoveredRegularItemCount = Mathf.Clamp(value, 0, ItemIds.Count);
    }

    public bool ArtifactDiscovered
    {
        get => artifactDiscovered;
        set => artifactDiscovered = value;
    }

    [JsonIgnore]
    public bool HasArtifactToDiscover => ArtifactIds.Count > 0;

    /// <summary>
    /// Falls back to a requirement of 250 when none has been set.
    /// </summary>
    [JsonIgnore]
    public bool IsArtifactSearchComplete =>
        IsArtifactSearchCompleteForRequired(ArtifactSearchRequired > 0f
            ? ArtifactSearchRequired
            : 250f);

    /// <summary>
    /// Only writes when no requirement is set yet. A negative default stores 0, which still counts
    /// as unset.
    /// </summary>
    public void EnsureArtifactSearchRequired(float defaultRequired)
    {
        if (artifactSearchRequired <= 0f)
        {
            artifactSearchRequired = Mathf.Max(0f, defaultRequired);
        }
    }

    public float GetEffectiveArtifactSearchRequired(float defaultRequired)
    {
        if (artifactSearchRequired > 0f)
        {
            return artifactSearchRequired;
        }

        return Mathf.Max(0f, defaultRequired);
    }

    /// <summary>
    /// Complete only when progress, regular items and the artifact are all done. For example, with
    /// a requirement of 100 and progress of 120, but 2 of 3 items found, the result is false. A
    /// requirement of 0 or less counts as met.
    /// </summary>
    public bool IsArtifactSearchCompleteForRequired(float defaultRequired)
    {
        float required = GetEffectiveArtifactSearchRequired(defaultRequired);
        bool progressDone = required <= 0f || ArtifactSearchProgress >= required;
        bool regularItemsDone = DiscoveredRegularItemCount >= ItemIds.Count;
        bool artifactDone = !HasArtifactToDiscover || ArtifactDiscovered;
        return progressDone && regularItemsDone && artifactDone;
    }

    public int GetAssignmentTurnsDelayRemaining(CharacterRegionAssignment assignment)
    {
        // An unrecognized assignment value reports no delay.
        return assignment switch
        {
            CharacterRegionAssignment.Governor => GovernorAssignmentTurnsDelayRemaining,
            CharacterRegionAssignment.Searcher => SearcherAssignmentTurnsDelayRemaining,
            CharacterRegionAssignment.Hospital => HospitalAssignmentTurnsDelayRemaining,
            _ => 0
        };
    }

    /// <summary>
    /// A negative delay is treated as 0. A null or invalid id clears the slot and forces its delay
    /// to 0. An unknown assignment value only logs an error and changes nothing.
    /// </summary>
    public void SetAssignment(
        CharacterRegionAssignment assignment,
        GameId? characterId,
        int assignmentTurnsDelay)
    {
        int clampedDelay = Mathf.Max(0, assignmentTurnsDelay);

        switch (assignment)
        {
            default:
                Debug.LogError("Unknown region assignment mode.");
                break;
            case CharacterRegionAssignment.Governor:
                AssignedGovernor = characterId;
                GovernorAssignmentTurnsDelayRemaining =
                    AssignedGovernor.HasValidValue() ? clampedDelay : 0;
                break;
            case CharacterRegionAssignment.Searcher:
                AssignedSearcher = characterId;
                SearcherAssignmentTurnsDelayRemaining =
                    AssignedSearcher.HasValidValue() ? clampedDelay : 0;
                break;
            case CharacterRegionAssignment.Hospital:
                AssignedHospitalResident = characterId;
                HospitalAssignmentTurnsDelayRemaining =
                    AssignedHospitalResident.HasValidValue() ? clampedDelay : 0;
                break;
        }
    }

    private E_RegionBonus regionBonus;

    public E_RegionBonus RegionBonus
    {
        get => regionBonus;
        set => regionBonus = value;
    }

    /// <summary>
    /// Resolved on every access from the stored enum value.
    /// </summary>
    [JsonIgnore]
    public RegionBonusInfo RegionBonusInfo =>
        ResourcesManager.Instance.GetRegionBonusInfo(regionBonus);

    public List<Building> Buildings
    {
        get => buildings;
        set => buildings = value;
    }

    /// <summary>
    /// Random.Range with int arguments excludes the upper bound. The index is cast straight to the
    /// enum, so it picks one of the underlying values 0 to count-1.
    /// </summary>
    public void GenerateBonus()
    {
        regionBonus =
            (E_RegionBonus)Random.Range(0, System.Enum.GetNames(typeof(E_RegionBonus)).Length);
    }
    
    public DistrictInfo()
    {
    }

    /// <summary>
    /// Builds a fresh district from the map object with a random bonus and no buildings. The owner
    /// is still unset.
    /// </summary>
    public DistrictInfo(District district)
    {
        RegionId = district.id;
        DistrictName = district.name;
        GenerateBonus();
        DestroyAllBuildings();
    }

    /// <summary>
    /// An invalid id never counts as present.
    /// </summary>
    public bool HasTag(GameId tagId)
    {
        return tagId.IsValid && RegionTagIds.Contains(tagId);
    }

    public bool HasTag(RegionTagSO tag)
    {
        return tag != null && HasTag(tag.Id);
    }

    /// <summary>
    /// A null or empty sequence counts as having all tags. HasAnyTag below returns false for both.
    /// </summary>
    public bool HasAllTags(IEnumerable<GameId> tagIds)
    {
        return tagIds == null || tagIds.All(HasTag);
    }

    public bool HasAnyTag(IEnumerable<GameId> tagIds)
    {
        return tagIds != null && tagIds.Any(HasTag);
    }

    /// <summary>
    /// Rejects invalid and already present ids, so the tag list holds no duplicates. That lets
    /// RemoveTag's single List.Remove take the tag out completely.
    /// </summary>
    public bool AddTag(GameId tagId)
    {
        if (!tagId.IsValid || HasTag(tagId))
        {
            return false;
        }

        RegionTagIds.Add(tagId);
        return true;
    }

    public bool AddTag(RegionTagSO tag)
    {
        return tag != null && AddTag(tag.Id);
    }

    public bool RemoveTag(GameId tagId)
    {
        return tagId.IsValid && RegionTagIds.Remove(tagId);
    }

    public bool RemoveTag(RegionTagSO tag)
    {
        return tag != null && RemoveTag(tag.Id);
    }

    /// <summary>
    /// Returns the first building of the given type, or null if there is none.
    /// </summary>
    public Building CheckForBuildingAndReturn(E_Building buildingToCheck)
    {
        for (int i = 0; i < buildings.Count; i++)
        {
            if (buildings[i].buildingType == buildingToCheck)
            {
                return buildings[i];
            }
        }

        return null;
    }


    public bool CheckForBuilding(E_Building buildingToCheck)
    {
        for (int i = 0; i < buildings.Count; i++)
        {
            if (buildings[i].buildingType == buildingToCheck)
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// The owner's VictoryPoints change by the rule value before holder is cleared, because that
    /// line and the deactivation calls need the old owner.
    /// </summary>
    public void LooseRegion()
    {
        holder.Resources[E_Resource.VictoryPoints] +=
            GameManager.Instance.gameSession.GameRules.DistrictLostInCombat;
        // Backwards, as a deactivated building may leave the list.
        for (int i = Buildings.Count - 1; i >= 0; i--)
        {
            Buildings[i].Deactivate(this);
        }

        // The bonus is deactivated after the buildings, while the old holder is still set.
        RegionBonusInfo.Deactivate(this);
        holder = null;
        districtFunc.UpdateColor(true);
        District.gameManager.UpdateStats();
    }

    /// <summary>
    /// holder is set first so that activating buildings and the bonus sees the new owner. Unlike
    /// LooseRegion, this does not call UpdateStats.
    /// </summary>
    public void AddRegion(Country newOwner)
    {
        holder = newOwner;
        for (int i = 0; i < Buildings.Count; i++)
        {
            Buildings[i].Activate(this);
        }

        RegionBonusInfo.Activate(this);
        districtFunc.UpdateColor(true);
    }

    public void Maintenance()
    {
        // Gold maintenance is applied to the current holder, so an owner is required.
        holder.Resources[E_Resource.Gold] +=
            District.gameManager.gameSession.GameRules.DistrictMaintenance;
        //For some bonuses, we need to execute specific code each turn
        RegionBonusInfo.GetEveryTurnBonus(this);
        for (int i = 0; i < Buildings.Count; i++)
        {
            Buildings[i].Maintenance(this);
        }

        // Assignments are processed after buildings, and GameManager then handles the result. If
        // GameManager.Instance is null, that handling is skipped.
        RegionAssignmentTurnResult assignmentResult = RegionAssignmentProcessor
            .ProcessRegionTurn(
                this,
                RegionAssignmentRuntimeSettings.FromGameManager(GameManager.Instance));
        GameManager.Instance?.HandleRegionAssignmentTurnResult(assignmentResult);
    }

    /// <summary>
    /// Adds up gold maintenance (for Gold only), the bonus, each building and the assignment
    /// income. These are the same sources Maintenance applies, so the total predicts one turn's
    /// change.
    /// </summary>
    public int GetResourceIncomeValuePerTurns(E_Resource resourceIncomeToCheck)
    {
        int incomeThisTurn = 0;
        if (resourceIncomeToCheck == E_Resource.Gold)
            incomeThisTurn += GameManager.Instance.gameSession.GameRules.DistrictMaintenance;

        incomeThisTurn += RegionBonusInfo.GetIncomePerTurns(resourceIncomeToCheck, this);

        for (int i = 0; i < buildings.Count; i++)
        {
            incomeThisTurn += buildings[i].GetIncomePerTurns(resourceIncomeToCheck);
        }

        incomeThisTurn += RegionAssignmentProcessor.GetAssignmentResourceIncomePerTurn(
            this,
            resourceIncomeToCheck,
            RegionAssignmentRuntimeSettings.FromGameManager(GameManager.Instance));

        return incomeThisTurn;
    }

    public void DestroyAllBuildings()
    {
        // TrimExcess also releases the list's spare capacity after clearing it.
        buildings.Clear();
        buildings.TrimExcess();
    }

    public void UpdateStats()
    {
        // Only raises the UI change event. The null-conditional skips it when nothing is
        // subscribed.
        GameManager.Instance.mainInfoChanged?.Invoke();
    }
}

/// <summary>
/// Result of FindRegionPlacementInfoForCharacter. When isInRegion is false, regionId and the
/// assignment are left at their defaults and mean nothing.
/// </summary>
public struct RegionPlacementInfo
{
    public bool isInRegion;
    public int regionId;
    public CharacterRegionAssignment characterRegionAssignment;

    /// <summary>
    /// Resolves the stored regionId back to a district. If the id is no longer found, it logs an
    /// error and returns false with region set to null.
    /// </summary>
    public bool TryGetRegionOfAssignment(out DistrictInfo region)
    {
        if (!isInRegion)
        {
            region = null;
            return false;
        }

        region = GameManager.Instance.gameSession.FindDistrictById(regionId);
        if (region == null)
        {
            Debug.LogError("Strange. Assignment Region not found but should.");
            return false;
        }

        return true;
    }
}
