/*
 * Adds item or artifact ids to the id lists of districts, with a flag choosing which list.
 * Distribute filters the candidate ids, counts what the districts already hold and draws a target
 * size for each district. It then runs two phases over shared count and target dictionaries.
 * First, each id is placed until its rule minimum is met, and districts may grow past their target
 * up to a common capacity. Then the remaining room under each target is filled, always choosing
 * among the least-placed ids; every placement goes through TryPlace and CanPlace, which apply rule
 * limits, region tag requirements and pairwise incompatibilities, and spread copies of one id
 * apart on the district neighbour graph.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public static class ItemRegionDistributor
{
    /// <summary>
    /// Artifacts use a per-region minimum of zero and the weighted target draw, so most regions aim
    /// for the full maxArtifactsPerRegion.
    /// </summary>
    public static void DistributeArtifacts(
        IReadOnlyList<District> districts,
        IReadOnlyList<GameId> definitionIds,
        IReadOnlyList<ItemSpawnRuleDefinition> rules,
        int maxArtifactsPerRegion)
        => Distribute(districts, definitionIds, rules, true, 0, maxArtifactsPerRegion, true);

    /// <summary>
    /// Items use a uniform target draw between the two given bounds.
    /// </summary>
    public static void DistributeItems(
        IReadOnlyList<District> districts,
        IReadOnlyList<GameId> definitionIds,
        IReadOnlyList<ItemSpawnRuleDefinition> rules,
        int minItemsPerRegion,
        int maxItemsPerRegion)
        => Distribute(districts, definitionIds, rules, false, minItemsPerRegion, maxItemsPerRegion);

    public static void Distribute(
        IReadOnlyList<District> districts,
        IReadOnlyList<GameId> definitionIds,
        IReadOnlyList<ItemSpawnRuleDefinition> rules,
        bool artifacts,
        int minPerRegion,
        int maxPerRegion,
        bool preferFullRegions = false)
    {
        if (districts == null || districts.Count == 0)
        {
            return;
        }

        var rulesByItem = BuildRuleLookup(rules);
        // Keeps each valid id whose rule allows automatic spawning, once, in the order of its
        // first appearance; ids with no rule at all are allowed.
        var activeItemIds = definitionIds?
            .Where(itemId => itemId.IsValid && IsAutomaticSpawnAllowed(itemId, rulesByItem))
            .Select(itemId => itemId)
            .GroupBy(itemId => itemId)
            .Select(group => group.First())
            .ToList();
        // A null or fully filtered id list leaves every district untouched.
        if (activeItemIds == null || activeItemIds.Count == 0)
        {
            return;
        }

        // Counts start from ids already present in the districts, so pre-placed entries count
        // toward minimums and maximums.
        var counts = CountExisting(districts, artifacts);
        var targets = BuildTargets(districts, minPerRegion, maxPerRegion, preferFullRegions);
        // Expansion ceiling for the minimum phase: the larger of the clamped minimum and the
        // maximum, e.g. min 2, max 1 gives 2, and min -3, max 4 gives 4.
        int targetCapacity = Mathf.Max(Mathf.Max(0, minPerRegion), maxPerRegion);

        foreach (GameId itemId in activeItemIds)
        {
            // Ids without a rule, or with a negative minCount, get a minimum of 1, so each active
            // item is tried at least once here.
            int minimum = GetMinimum(itemId, rulesByItem);
            while (GetCount(itemId, counts) < minimum)
            {
                // A failed placement means no district can take another copy, so the loop warns
                // and stops instead of retrying forever.
                if (!TryPlace(itemId, districts, targets, rulesByItem, counts, artifacts, true, targetCapacity))
                {
                    Debug.LogWarning($"Could not satisfy minimum count {minimum} for {(artifacts ? "artifact" : "item")} '{itemId}'.");
                    break;
                }
            }
        }

        // Runs only after every minimum has been attempted, so the fill phase spends just the
        // leftover room under each target.
        FillRemainingSlots(districts, targets, activeItemIds, rulesByItem, counts, artifacts);
    }

    /// <summary>
    /// Maps each valid rule id to its rule; null rules and rules with invalid ids are skipped, and
    /// for duplicate ids the earliest rule in the list wins.
    /// </summary>
    static Dictionary<GameId, ItemSpawnRuleDefinition> BuildRuleLookup(
        IReadOnlyList<ItemSpawnRuleDefinition> rules)
    {
        var rulesByItem = new Dictionary<GameId, ItemSpawnRuleDefinition>();
        if (rules == null)
        {
            return rulesByItem;
        }

        for (int index = 0; index < rules.Count; index++)
        {
            ItemSpawnRuleDefinition rule = rules[index];
            if (rule == null || !rule.gameId.IsValid)
            {
                continue;
            }
            if (rulesByItem.ContainsKey(rule.gameId))
            {
                Debug.LogWarning($"Duplicate spawn rule for item '{rule.gameId}'. The first rule will be used.");
                continue;
            }
            rulesByItem.Add(rule.gameId, rule);
        }

        return rulesByItem;
    }

    /// <summary>
    /// Draws one target per non-null district; null entries get no target, which makes CanPlace
    /// reject them later. The minimum is clamped to zero and the maximum to at least the minimum,
    /// and the exclusive upper bound of Random.Range is offset by one, so min 1, max 3 yields 1, 2
    /// or 3. A district listed twice keeps its last draw.
    /// </summary>
    static Dictionary<District, int> BuildTargets(
        IReadOnlyList<District> districts,
        int minPerRegion,
        int maxPerRegion,
        bool preferFullRegions)
    {
        int minimum = Mathf.Max(0, minPerRegion);
        int maximum = Mathf.Max(minimum, maxPerRegion);
        var targets = new Dictionary<District, int>();
        for (int index = 0; index < districts.Count; index++)
        {
            District district = districts[index];
            if (district == null)
            {
                continue;
            }
            targets[district] = preferFullRegions && maximum > minimum
                ? WeightedTarget(minimum, maximum)
                : UnityEngine.Random.Range(minimum, maximum + 1);
        }
        return targets;
    }

    /// <summary>
    /// Returns the maximum with probability 0.75 and otherwise a uniform draw that can also hit the
    /// maximum; for min 0, max 3 the maximum comes out with probability 0.75 + 0.25/4 = 0.8125.
    /// </summary>
    static int WeightedTarget(int minimum, int maximum)
    {
        if (maximum <= minimum)
        {
            return minimum;
        }

        return UnityEngine.Random.value < 0.75f
            ? maximum
            : UnityEngine.Random.Range(minimum, maximum + 1);
    }

    /// <summary>
    /// Counts every valid id in the chosen list of each district, including ids outside the active
    /// set; districts without districtInfo contribute nothing because GetIds returns null for them.
    /// </summary>
    static Dictionary<GameId, int> CountExisting(IReadOnlyList<District> districts, bool artifacts)
    {
        var counts = new Dictionary<GameId, int>();
        for (int districtIndex = 0; districtIndex < districts.Count; districtIndex++)
        {
            IReadOnlyList<GameId> existingIds = GetIds(districts[districtIndex], artifacts);
            if (existingIds == null)
            {
                continue;
            }

            for (int itemIndex = 0; itemIndex < existingIds.Count; itemIndex++)
            {
                GameId itemId = existingIds[itemIndex];
                if (itemId.IsValid)
                {
                    counts[itemId] = GetCount(itemId, counts) + 1;
                }
            }
        }
        return counts;
    }

    /// <summary>
    /// Each round collects the ids that are below their maximum and still fit some district, keeps
    /// only those with the lowest current count, and places one of them at random: with counts A=2,
    /// B=1, C=1 the round picks B or C. The loop ends when no id qualifies or a placement fails;
    /// each success adds a new entry to a district still below its target, so the rounds are
    /// bounded.
    /// </summary>
    static void FillRemainingSlots(
        IReadOnlyList<District> districts,
        Dictionary<District, int> targets,
        IReadOnlyList<GameId> activeItemIds,
        Dictionary<GameId, ItemSpawnRuleDefinition> rulesByItem,
        Dictionary<GameId, int> counts,
        bool artifacts)
    {
        while (true)
        {
            int lowestCount = int.MaxValue;
            var candidateGroup = new List<GameId>();
            for (int index = 0; index < activeItemIds.Count; index++)
            {
                GameId itemId = activeItemIds[index];
                int count = GetCount(itemId, counts);
                // HasValidRegion checks room against the drawn target, not the expansion capacity,
                // so this phase never pushes a district past its target.
                if (count >= GetMaximum(itemId, rulesByItem) ||
                    !HasValidRegion(itemId, districts, targets, rulesByItem, artifacts))
                {
                    continue;
                }
                if (count < lowestCount)
                {
                    lowestCount = count;
                    candidateGroup.Clear();
                }
                if (count == lowestCount)
                {
                    candidateGroup.Add(itemId);
                }
            }

            if (candidateGroup.Count == 0)
            {
                return;
            }

            GameId selected = candidateGroup[UnityEngine.Random.Range(0, candidateGroup.Count)];
            if (!TryPlace(selected, districts, targets, rulesByItem, counts, artifacts))
            {
                return;
            }
        }
    }

    /// <summary>
    /// Shared by both phases: with allowTargetExpansion the room check uses maximumCapacity instead
    /// of the district's target. Returns false without changing any state when the id is invalid,
    /// not allowed to spawn automatically, already at its maximum, or has no eligible district.
    /// </summary>
    static bool TryPlace(
        GameId itemId,
        IReadOnlyList<District> districts,
        Dictionary<District, int> targets,
        Dictionary<GameId, ItemSpawnRuleDefinition> rulesByItem,
        Dictionary<GameId, int> counts,
        bool artifacts,
        bool allowTargetExpansion = false,
        int maximumCapacity = 0)
    {
        if (!itemId.IsValid ||
            !IsAutomaticSpawnAllowed(itemId, rulesByItem) ||
            GetCount(itemId, counts) >= GetMaximum(itemId, rulesByItem))
        {
            return false;
        }

        // Every candidate passed CanPlace and therefore has an entry in targets, which the indexer
        // below relies on.
        var candidates = districts
            .Where(district => CanPlace(itemId, district, targets, rulesByItem, artifacts, allowTargetExpansion, maximumCapacity))
            .ToList();
        // Prefers the candidate farthest in neighbour hops from any district already holding this
        // id; while no district holds it, all candidates tie and one is chosen at random.
        District chosen = RegionPlacementUtility.SelectMostDistant(candidates, district => Contains(district, itemId, artifacts));
        if (chosen?.districtInfo == null || !Add(chosen, itemId, artifacts))
        {
            return false;
        }
        // After an expanded placement, raises the district's target so it is never smaller than
        // what the district holds; GetIds reads the same property Add wrote through, so the count
        // includes the new id.
        if (allowTargetExpansion && GetIds(chosen, artifacts).Count > targets[chosen])
        {
            targets[chosen] = GetIds(chosen, artifacts).Count;
        }
        // The count rises only after a successful Add.
        counts[itemId] = GetCount(itemId, counts) + 1;
        return true;
    }

    /// <summary>
    /// Uses the non-expanding room rule, matching the TryPlace call made by the fill phase.
    /// </summary>
    static bool HasValidRegion(
        GameId itemId,
        IReadOnlyList<District> districts,
        Dictionary<District, int> targets,
        Dictionary<GameId, ItemSpawnRuleDefinition> rulesByItem,
        bool artifacts)
    {
        for (int index = 0; index < districts.Count; index++)
        {
            if (CanPlace(itemId, districts[index], targets, rulesByItem, artifacts))
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// A district qualifies when it has districtInfo and a target, does not yet hold the id,
    /// satisfies the id's tag rule, has room, and holds nothing incompatible with the id in either
    /// direction. Room means fewer entries than the target, or than maximumCapacity when expanding:
    /// with target 2 and capacity 4, the minimum phase can fill a district to 4 while the fill
    /// phase stops at 2.
    /// </summary>
    static bool CanPlace(
        GameId itemId,
        District district,
        Dictionary<District, int> targets,
        Dictionary<GameId, ItemSpawnRuleDefinition> rulesByItem,
        bool artifacts,
        bool allowTargetExpansion = false,
        int maximumCapacity = 0)
    {
        if (district?.districtInfo == null ||
            !targets.TryGetValue(district, out int targetCount) ||
            Contains(district, itemId, artifacts) ||
            !MeetsTagRequirements(district.districtInfo, itemId, rulesByItem))
        {
            return false;
        }

        IReadOnlyList<GameId> existingIds = GetIds(district, artifacts);
        int capacity = allowTargetExpansion ? maximumCapacity : targetCount;
        if (existingIds.Count >= capacity)
        {
            return false;
        }

        for (int index = 0; index < existingIds.Count; index++)
        {
            if (AreIncompatible(itemId, existingIds[index], rulesByItem))
            {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// Ids without a rule accept any region; otherwise the region must pass HasAllTags for the
    /// required tags and fail HasAnyTag for the excluded ones.
    /// </summary>
    static bool MeetsTagRequirements(
        DistrictInfo region,
        GameId itemId,
        Dictionary<GameId, ItemSpawnRuleDefinition> rulesByItem)
    {
        if (!rulesByItem.TryGetValue(itemId, out ItemSpawnRuleDefinition rule))
        {
            return true;
        }
        return region.HasAllTags(rule.requiredRegionTagIds) &&
               !region.HasAnyTag(rule.excludedRegionTagIds);
    }

    static bool Contains(District district, GameId itemId, bool artifacts)
    {
        IReadOnlyList<GameId> ids = GetIds(district, artifacts);
        return ids != null && ids.Contains(itemId);
    }

    /// <summary>
    /// Refuses an id the district already holds, so a list filled through here holds each id at
    /// most once.
    /// </summary>
    static bool Add(District district, GameId itemId, bool artifacts)
    {
        if (district?.districtInfo == null || !itemId.IsValid || Contains(district, itemId, artifacts))
        {
            return false;
        }
        GetMutableIds(district, artifacts).Add(itemId);
        return true;
    }

    /// <summary>
    /// Returns null for a missing district or districtInfo, which Contains and CountExisting treat
    /// as empty.
    /// </summary>
    static IReadOnlyList<GameId> GetIds(District district, bool artifacts)
        => district?.districtInfo == null
            ? null
            : artifacts ? district.districtInfo.ArtifactIds : district.districtInfo.ItemIds;

    /// <summary>
    /// Writable counterpart of GetIds; it expects a non-null district and districtInfo, which Add
    /// checks before calling it.
    /// </summary>
    static List<GameId> GetMutableIds(District district, bool artifacts)
        => artifacts ? district.districtInfo.ArtifactIds : district.districtInfo.ItemIds;

    /// <summary>
    /// Symmetric: a rule on either id that lists the other is enough, so if A's rule lists B and B
    /// has no rule, A and B still cannot share a district.
    /// </summary>
    static bool AreIncompatible(
        GameId first,
        GameId second,
        Dictionary<GameId, ItemSpawnRuleDefinition> rulesByItem)
        => RuleContainsIncompatibility(first, second, rulesByItem) ||
           RuleContainsIncompatibility(second, first, rulesByItem);

    static bool RuleContainsIncompatibility(
        GameId source,
        GameId candidate,
        Dictionary<GameId, ItemSpawnRuleDefinition> rulesByItem)
        => rulesByItem.TryGetValue(source, out ItemSpawnRuleDefinition rule) &&
           rule.incompatibleItemIds != null &&
           rule.incompatibleItemIds.Contains(candidate);

    /// <summary>
    /// An id with no rule may spawn automatically.
    /// </summary>
    static bool IsAutomaticSpawnAllowed(
        GameId itemId,
        Dictionary<GameId, ItemSpawnRuleDefinition> rulesByItem)
        => !rulesByItem.TryGetValue(itemId, out ItemSpawnRuleDefinition rule) ||
           rule.allowAutomaticSpawn;

    /// <summary>
    /// A negative minCount counts as unset, and the default minimum for items is 1.
    /// </summary>
    static int GetMinimum(
        GameId itemId,
        Dictionary<GameId, ItemSpawnRuleDefinition> rulesByItem)
        => rulesByItem.TryGetValue(itemId, out ItemSpawnRuleDefinition rule) && rule.minCount >= 0
            ? rule.minCount
            : 1;

    /// <summary>
    /// A negative maxCount means no upper limit.
    /// </summary>
    static int GetMaximum(
        GameId itemId,
        Dictionary<GameId, ItemSpawnRuleDefinition> rulesByItem)
        => rulesByItem.TryGetValue(itemId, out ItemSpawnRuleDefinition rule) && rule.maxCount >= 0
            ? rule.maxCount
            : int.MaxValue;

    static int GetCount(GameId itemId, Dictionary<GameId, int> counts)
        => counts.TryGetValue(itemId, out int count) ? count : 0;
}
