/*
 * Advances one turn of a region's character assignments (governor, artifact searcher and hospital
 * resident) for the country holding the region, and reports the search outcome. ProcessRegionTurn
 * runs the three in a fixed order, and each one first spends any remaining assignment delay
 * through ConsumeDelay, which decrements counters stored on DistrictInfo. The searcher pays gold
 * and adds progress, unlocking the region's regular items in proportion to progress and its first
 * artifact on completion. These go into the holder's inventory and a RegionAssignmentTurnResult.
 * GetAssignmentResourceIncomePerTurn projects the same income and search cost without changing any
 * state.
 */
using System.Collections.Generic;
using UnityEngine;

public static class RegionAssignmentProcessor
{
    /// <summary>
    /// Tolerance that lets float progress that is a hair short of the target still count as
    /// reaching it.
    /// </summary>
    private const float CompletionEpsilon = 0.0001f;

    public static RegionAssignmentTurnResult ProcessRegionTurn(DistrictInfo region, RegionAssignmentRuntimeSettings settings)
    {
        RegionAssignmentTurnResult result = new RegionAssignmentTurnResult();
        // An unowned region has nobody to pay or receive anything, so it returns an empty result.
        if (region?.holder == null)
        {
            return result;
        }

        ProcessGovernor(region);
        ProcessSearcher(region, settings, result);
        ProcessHospital(region, settings);
        return result;
    }

    /// <summary>
    /// Read-only projection: governor income counts only once the delay is already zero (no delay
    /// turn is consumed here), and the gold search cost is subtracted for as long as a searcher is
    /// assigned and the search is incomplete.
    /// </summary>
    public static int GetAssignmentResourceIncomePerTurn(DistrictInfo region, E_Resource resource, RegionAssignmentRuntimeSettings settings)
    {
        if (region?.holder == null)
        {
            return 0;
        }

        int income = 0;
        Unit governor = region.AssignedGovernorCached;
        if (governor != null && region.GovernorAssignmentTurnsDelayRemaining <= 0)
        {
            income += governor.GetIncomePerTurns(resource, region);
        }

        if (resource == E_Resource.Gold
            && region.AssignedSearcher.HasValidValue()
            && !region.IsArtifactSearchCompleteForRequired(settings.ArtifactSearchRequiredDefault))
        {
            income -= settings.ArtifactSearchGoldCostPerTurn;
        }

        return income;
    }

    private static void ProcessGovernor(DistrictInfo region)
    {
        Unit governor = region.AssignedGovernorCached;
        if (governor == null || ConsumeDelay(region, CharacterRegionAssignment.Governor))
        {
            return;
        }

        // Walks every E_Resource name and parses it back, so the governor's income is added for
        // each defined resource.
        foreach (string raw in System.Enum.GetNames(typeof(E_Resource)))
        {
            E_Resource resource = (E_Resource)System.Enum.Parse(typeof(E_Resource), raw);
            region.holder.Resources[resource] += governor.GetIncomePerTurns(resource, region);
        }

        // A governor that is actually serving also heals by its unit's per-turn region-assignment
        // amount.
        governor.RecieveHeal(governor.GetUnitInfo().FreeDefPointsHealEveryTurnOnRegionAssign, null);
    }

    private static void ProcessSearcher(DistrictInfo region, RegionAssignmentRuntimeSettings settings, RegionAssignmentTurnResult result)
    {
        Unit searcher = region.AssignedSearcherCached;
        if (searcher == null)
        {
            return;
        }

        // The region is recorded even on turns where the search does not complete.
        result.SearchCompletedRegion = region;
        region.EnsureArtifactSearchRequired(settings.ArtifactSearchRequiredDefault);
        // An already finished search just releases the searcher, without charging gold or adding
        // progress.
        if (region.IsArtifactSearchCompleteForRequired(settings.ArtifactSearchRequiredDefault))
        {
            region.AssignedSearcher = null;
            return;
        }

        // Gold is charged before the delay is checked, so delay turns still cost gold. When gold
        // is short, the delay still counts down, but no progress is made.
        if (!TryPaySearchCost(region, settings.ArtifactSearchGoldCostPerTurn))
        {
            result.SearchBlockedByGold = true;
            ConsumeDelay(region, CharacterRegionAssignment.Searcher);
            return;
        }

        // Reports a payment only when the cost is positive, because TryPaySearchCost succeeds
        // without paying when the cost is zero.
        result.SearchCostPaid = settings.ArtifactSearchGoldCostPerTurn > 0;
        if (ConsumeDelay(region, CharacterRegionAssignment.Searcher))
        {
            return;
        }

        // A negative unit speed is treated as zero, so progress never decreases.
        float searchSpeed = Mathf.Max(0f, searcher.GetUnitInfo().ArtifactSearchSpeed);
        region.ArtifactSearchProgress += searchSpeed;
        DiscoverSearchRewards(region, settings, result);

        // Completion releases the searcher and fills the result so the caller can show who
        // finished the search and where.
        if (region.IsArtifactSearchCompleteForRequired(settings.ArtifactSearchRequiredDefault))
        {
            result.SearchCompleted = true;
            result.SearchCompletedBy = searcher;
            result.SearchCompletedRegion = region;
            region.AssignedSearcher = null;
        }
    }

    private static void ProcessHospital(DistrictInfo region, RegionAssignmentRuntimeSettings settings)
    {
        Unit hospitalResident = region.AssignedHospitalResidentCached;
        if (hospitalResident == null || ConsumeDelay(region, CharacterRegionAssignment.Hospital))
        {
            return;
        }

        // A resident already at full defence points is released without healing. One who reaches
        // full points after this turn's heal is released at the end of the turn.
        if (hospitalResident.CurrentDefPoints >= hospitalResident.MaxDefPoints)
        {
            region.AssignedHospitalResident = null;
            return;
        }

        hospitalResident.RecieveHeal(settings.HospitalDefenceHealPerTurn, null);
        if (hospitalResident.CurrentDefPoints >= hospitalResident.MaxDefPoints)
        {
            region.AssignedHospitalResident = null;
        }
    }

    /// <summary>
    /// The payment is all or nothing: with a cost of 5 and 4 gold nothing is deducted and false is
    /// returned. A cost of zero or less always succeeds without touching gold.
    /// </summary>
    private static bool TryPaySearchCost(DistrictInfo region, int goldCost)
    {
        if (goldCost <= 0)
        {
            return true;
        }

        if (region.holder.Resources[E_Resource.Gold].Quantity < goldCost)
        {
            return false;
        }

        region.holder.Resources[E_Resource.Gold] += -goldCost;
        return true;
    }

    /// <summary>
    /// DiscoveredRegularItemCount acts as a cursor into ItemIds, so each regular item is added
    /// once, in list order, across turns. On completion, any remaining items and then
    /// ArtifactIds[0] are added once; ArtifactDiscovered guards against a repeat.
    /// </summary>
    private static void DiscoverSearchRewards(DistrictInfo region, RegionAssignmentRuntimeSettings settings, RegionAssignmentTurnResult result)
    {
        float required = region.GetEffectiveArtifactSearchRequired(settings.ArtifactSearchRequiredDefault);
        // A required amount of zero or less counts as complete at once.
        bool progressComplete = required <= 0f || region.ArtifactSearchProgress + CompletionEpsilon >= required;
        int targetRegularCount = CalculateRegularDiscoveryTarget(region, required, progressComplete);
        while (region.DiscoveredRegularItemCount < targetRegularCount)
        {
            int itemIndex = region.DiscoveredRegularItemCount;
            GameId itemId = region.ItemIds[itemIndex];
            AddDiscoveredItemToCountry(region, itemId, result);
            region.DiscoveredRegularItemCount = itemIndex + 1;
        }

        if (!progressComplete)
        {
            return;
        }

        while (region.DiscoveredRegularItemCount < region.ItemIds.Count)
        {
            int itemIndex = region.DiscoveredRegularItemCount;
            GameId itemId = region.ItemIds[itemIndex];
            AddDiscoveredItemToCountry(region, itemId, result);
            region.DiscoveredRegularItemCount = itemIndex + 1;
        }

        if (region.HasArtifactToDiscover && !region.ArtifactDiscovered)
        {
            GameId artifactId = region.ArtifactIds[0];
            AddDiscoveredItemToCountry(region, artifactId, result);
            region.ArtifactDiscovered = true;
            result.DiscoveredArtifactId = artifactId;
        }
    }

    /// <summary>
    /// Returns how many regular items should be unlocked by now. An empty list gives 0, and a
    /// complete search gives all of them.
    /// </summary>
    private static int CalculateRegularDiscoveryTarget(DistrictInfo region, float required, bool progressComplete)
    {
        int regularItemCount = region.ItemIds.Count;
        if (regularItemCount == 0)
        {
            return 0;
        }

        if (progressComplete || required <= 0f)
        {
            return regularItemCount;
        }

        // Example: progress 100 of 250 with 5 items gives 0.4 × 5 = 2, so 2 items unlock. The
        // epsilon stops a product such as 1.99999 from flooring to 1, and the clamps keep the
        // result between 0 and the item count.
        return Mathf.Clamp(
            Mathf.FloorToInt(Mathf.Clamp01(region.ArtifactSearchProgress / required) * regularItemCount + CompletionEpsilon),
            0,
            regularItemCount);
    }

    /// <summary>
    /// Invalid ids are skipped without a warning. Items the inventory rejects are logged and left
    /// out of the result, but the callers still advance their discovery state past them.
    /// </summary>
    private static void AddDiscoveredItemToCountry(DistrictInfo region, GameId itemId, RegionAssignmentTurnResult result)
    {
        if (!itemId.IsValid)
        {
            return;
        }

        if (region.holder.Inventory.TryAdd(itemId, 1, region.holder, out string failureReason))
        {
            result.AddDiscoveredItem(itemId);
        }
        else
        {
            Debug.LogWarning($"Region search could not add discovered item '{itemId}' to '{region.holder.CountryName}': {failureReason}");
        }
    }

    /// <summary>
    /// Returns true when a delay turn was consumed, meaning the caller skips that assignment's work
    /// this turn. Example: a delay of 2 skips two turns, and the assignment acts on the third.
    /// </summary>
    private static bool ConsumeDelay(DistrictInfo region, CharacterRegionAssignment assignment)
    {
        switch (assignment)
        {
            case CharacterRegionAssignment.Governor:
                if (region.GovernorAssignmentTurnsDelayRemaining <= 0)
                {
                    return false;
                }

                region.GovernorAssignmentTurnsDelayRemaining--;
                return true;
            case CharacterRegionAssignment.Searcher:
                if (region.SearcherAssignmentTurnsDelayRemaining <= 0)
                {
                    return false;
                }

                region.SearcherAssignmentTurnsDelayRemaining--;
                return true;
            case CharacterRegionAssignment.Hospital:
                if (region.HospitalAssignmentTurnsDelayRemaining <= 0)
                {
                    return false;
                }

                region.HospitalAssignmentTurnsDelayRemaining--;
                return true;
            default:
                return false;
        }
    }
}

/// <summary>
/// Tuning values for region assignments. The constructor clamps every delay, cost, required amount
/// and heal to zero or above.
/// </summary>
public readonly struct RegionAssignmentRuntimeSettings
{
    public const float DefaultArtifactSearchRequired = 250f;
    public const float DefaultArtifactSearchSpeed = 50f;

    public readonly int GovernorAssignmentTurnsDelay;
    public readonly int SearcherAssignmentTurnsDelay;
    public readonly int HospitalAssignmentTurnsDelay;
    public readonly float ArtifactSearchRequiredDefault;
    public readonly int ArtifactSearchGoldCostPerTurn;
    public readonly float HospitalDefenceHealPerTurn;

    public RegionAssignmentRuntimeSettings(
        int governorAssignmentTurnsDelay,
        int searcherAssignmentTurnsDelay,
        int hospitalAssignmentTurnsDelay,
        float artifactSearchRequiredDefault,
        int artifactSearchGoldCostPerTurn,
        float hospitalDefenceHealPerTurn)
    {
        GovernorAssignmentTurnsDelay = Mathf.Max(0, governorAssignmentTurnsDelay);
        SearcherAssignmentTurnsDelay = Mathf.Max(0, searcherAssignmentTurnsDelay);
        HospitalAssignmentTurnsDelay = Mathf.Max(0, hospitalAssignmentTurnsDelay);
        ArtifactSearchRequiredDefault = Mathf.Max(0f, artifactSearchRequiredDefault);
        ArtifactSearchGoldCostPerTurn = Mathf.Max(0, artifactSearchGoldCostPerTurn);
        HospitalDefenceHealPerTurn = Mathf.Max(0f, hospitalDefenceHealPerTurn);
    }

    /// <summary>
    /// No delays, 250 progress required, no gold cost, and 1 defence point healed per hospital
    /// turn.
    /// </summary>
    public static RegionAssignmentRuntimeSettings Defaults =>
        new RegionAssignmentRuntimeSettings(0, 0, 0, DefaultArtifactSearchRequired, 0, 1f);

    /// <summary>
    /// A null GameManager falls back to Defaults.
    /// </summary>
    public static RegionAssignmentRuntimeSettings FromGameManager(GameManager gameManager)
    {
        return gameManager == null ? Defaults : gameManager.RegionAssignmentSettings;
    }

    public int GetAssignmentTurnsDelay(CharacterRegionAssignment assignment)
    {
        switch (assignment)
        {
            case CharacterRegionAssignment.Governor:
                return GovernorAssignmentTurnsDelay;
            case CharacterRegionAssignment.Searcher:
                return SearcherAssignmentTurnsDelay;
            case CharacterRegionAssignment.Hospital:
                return HospitalAssignmentTurnsDelay;
            default:
                return 0;
        }
    }
}

/// <summary>
/// Per-turn report returned by ProcessRegionTurn. The discovered-item list is filled only through
/// AddDiscoveredItem, which ignores invalid ids.
/// </summary>
public sealed class RegionAssignmentTurnResult
{
    private readonly List<GameId> discoveredItemIds = new List<GameId>();
    public IReadOnlyList<GameId> DiscoveredItemIds => discoveredItemIds;

    public bool SearchCompleted { get; set; }
    public Unit SearchCompletedBy { get; set; }
    public DistrictInfo SearchCompletedRegion { get; set; }
    public GameId? DiscoveredArtifactId { get; set; }
    public bool SearchCostPaid { get; set; }
    public bool SearchBlockedByGold { get; set; }
    /// <summary>
    /// True when at least one regular item was added or an artifact id was recorded.
    /// </summary>
    public bool HasDiscoveries => discoveredItemIds.Count > 0 || DiscoveredArtifactId.HasValidValue();

    public void AddDiscoveredItem(GameId itemId)
    {
        if (itemId.IsValid)
        {
            discoveredItemIds.Add(itemId);
        }
    }
}
