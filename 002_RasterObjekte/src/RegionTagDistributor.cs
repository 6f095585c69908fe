/*
 * Assigns region tags to districts through their districtInfo, in three stages that share one
 * count dictionary and one target dictionary. Locked tags of each district are applied first; this
 * raises that district's target to its tag count and logs warnings, without undoing anything, when
 * per-region, per-tag or incompatibility limits are broken. Each active tag is then placed until
 * its rule minimum is met, with districts allowed past their target up to a common capacity.
 * Finally the remaining target room is filled by repeatedly choosing among the least-used tags,
 * using the same most-distant, rule-checked placement as the item distributor, minus region tag
 * requirements.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public static class RegionTagDistributor
{
    public static void Distribute(
        IReadOnlyList<District> districts,
        IReadOnlyList<GameId> definitionIds,
        IReadOnlyList<RegionTagSpawnRuleDefinition> rules,
        int minTagsPerRegion,
        int maxTagsPerRegion)
    {
        if (districts == null || districts.Count == 0)
        {
            return;
        }

        var rulesByTag = BuildRuleLookup(rules);
        // Keeps valid tags that may spawn automatically, in first-appearance order and without
        // repeats; a null list becomes empty instead of returning, so locked tags are still
        // applied.
        var activeTagIds = definitionIds?
            .Where(tagId => tagId.IsValid && IsAutomaticSpawnAllowed(tagId, rulesByTag))
            .Select(tagId => tagId)
            .GroupBy(tagId => tagId)
            .Select(group => group.First())
            .ToList() ?? new List<GameId>();
        // Every active tag starts at zero; tags already on a region before locking are never
        // counted, and locked tags outside the active set gain entries when applied.
        var counts = activeTagIds.ToDictionary(tagId => tagId, _ => 0);
        var targets = BuildTargets(districts, minTagsPerRegion, maxTagsPerRegion);
        // Expansion ceiling for the minimum phase, e.g. min 1, max 3 gives 3, and min 4, max 2
        // gives 4.
        int capacity = Mathf.Max(Mathf.Max(0, minTagsPerRegion), maxTagsPerRegion);

        // Runs before the minimums so locked tags count toward them and block incompatible tags in
        // CanPlace.
        ApplyLockedTags(districts, rulesByTag, counts, targets, maxTagsPerRegion);

        foreach (GameId tagId in activeTagIds)
        {
            // Tags without a rule or with a negative MinCount have minimum 0, so unlike items they
            // are placed only in the fill phase.
            int minimum = GetMinimum(tagId, rulesByTag);
            while (GetCount(tagId, counts) < minimum)
            {
                // Expanded placement; a failure means no district can take the tag, so the loop
                // warns and moves on to the next tag.
                if (!TryPlace(tagId, districts, targets, rulesByTag, counts, true, capacity))
                {
                    Debug.LogWarning($"Could not satisfy minimum count {minimum} for region tag '{tagId}'.");
                    break;
                }
            }
        }

        FillRemainingSlots(districts, targets, activeTagIds, rulesByTag, counts);
    }

    /// <summary>
    /// Uniform target per non-null district, with the minimum clamped to zero, the maximum to at
    /// least the minimum, and the upper bound made inclusive: min 0, max 2 yields 0, 1 or 2.
    /// </summary>
    static Dictionary<District, int> BuildTargets(
        IReadOnlyList<District> districts,
        int minTagsPerRegion,
        int maxTagsPerRegion)
    {
        int minimum = Mathf.Max(0, minTagsPerRegion);
        int maximum = Mathf.Max(minimum, maxTagsPerRegion);
        var targets = new Dictionary<District, int>();
        for (int index = 0; index < districts.Count; index++)
        {
            District district = districts[index];
            if (district == null)
            {
                continue;
            }
            targets[district] = UnityEngine.Random.Range(minimum, maximum + 1);
        }
        return targets;
    }

    /// <summary>
    /// The first valid rule per tag id wins; null rules and invalid ids are skipped.
    /// </summary>
    static Dictionary<GameId, RegionTagSpawnRuleDefinition> BuildRuleLookup(
        IReadOnlyList<RegionTagSpawnRuleDefinition> rules)
    {
        var rulesByTag = new Dictionary<GameId, RegionTagSpawnRuleDefinition>();
        if (rules == null)
        {
            return rulesByTag;
        }

        for (int index = 0; index < rules.Count; index++)
        {
            RegionTagSpawnRuleDefinition rule = rules[index];
            if (rule == null || !rule.TagId.IsValid)
            {
                continue;
            }
            if (rulesByTag.ContainsKey(rule.TagId))
            {
                Debug.LogWarning($"Duplicate spawn rule for region tag '{rule.TagId}'. The first rule will be used.");
                continue;
            }
            rulesByTag.Add(rule.TagId, rule);
        }

        return rulesByTag;
    }

    /// <summary>
    /// Adds every valid locked tag without checking automatic spawn, limits or incompatibilities,
    /// and raises its count only when AddTag returns true.
    /// </summary>
    static void ApplyLockedTags(
        IReadOnlyList<District> districts,
        Dictionary<GameId, RegionTagSpawnRuleDefinition> rulesByTag,
        Dictionary<GameId, int> counts,
        Dictionary<District, int> targets,
        int maxTagsPerRegion)
    {
        for (int index = 0; index < districts.Count; index++)
        {
            District district = districts[index];
            if (district?.districtInfo == null || district.LockedRegionTagIds == null)
            {
                continue;
            }

            for (int tagIndex = 0; tagIndex < district.LockedRegionTagIds.Count; tagIndex++)
            {
                GameId tagId = district.LockedRegionTagIds[tagIndex];
                if (!tagId.IsValid)
                {
                    Debug.LogWarning($"Region '{district.name}' contains an invalid locked region tag.", district);
                    continue;
                }
                if (district.districtInfo.AddTag(tagId))
                {
                    counts[tagId] = GetCount(tagId, counts) + 1;
                }
            }

            // Compares all tags now on the region, not just the locked ones, against the
            // per-region maximum clamped to zero.
            if (district.districtInfo.RegionTagIds.Count > Mathf.Max(0, maxTagsPerRegion))
            {
                Debug.LogWarning(
                    $"Region '{district.name}' has {district.districtInfo.RegionTagIds.Count} locked tags, " +
                    $"above the configured maximum {maxTagsPerRegion}. Locked tags were preserved.",
                    district);
            }

            // Raises the target to at least the current tag count: with target 1 and three tags it
            // becomes 3, so the fill phase adds nothing here, and the minimum phase can add only
            // while the count is below the capacity.
            int existingTarget = targets.TryGetValue(district, out int current) ? current : 0;
            targets[district] = Mathf.Max(existingTarget, district.districtInfo.RegionTagIds.Count);
            WarnAboutLockedConflicts(district, rulesByTag);
        }

        // Runs after all districts are processed, so each warning reflects the total count of a
        // tag across regions.
        foreach (var count in counts)
        {
            int maximum = GetMaximum(count.Key, rulesByTag);
            if (count.Value > maximum)
            {
                Debug.LogWarning(
                    $"Locked region tag '{count.Key}' count {count.Value} exceeds its configured maximum {maximum}. " +
                    "Locked tags were preserved.");
            }
        }
    }

    /// <summary>
    /// Checks each unordered pair of the region's current tags once, so a conflicting pair produces
    /// a single warning.
    /// </summary>
    static void WarnAboutLockedConflicts(
        District district,
        Dictionary<GameId, RegionTagSpawnRuleDefinition> rulesByTag)
    {
        List<GameId> lockedTags = district.districtInfo.RegionTagIds;
        for (int first = 0; first < lockedTags.Count; first++)
        {
            for (int second = first + 1; second < lockedTags.Count; second++)
            {
                if (AreIncompatible(lockedTags[first], lockedTags[second], rulesByTag))
                {
                    Debug.LogWarning(
                        $"Region '{district.name}' has incompatible locked tags '{lockedTags[first]}' and '{lockedTags[second]}'. Locked tags were preserved.",
                        district);
                }
            }
        }
    }

    /// <summary>
    /// Each round picks at random among the tags with the lowest count that are below their maximum
    /// and still fit some district under its target; it stops when no tag qualifies or a placement
    /// fails.
    /// </summary>
    static void FillRemainingSlots(
        IReadOnlyList<District> districts,
        Dictionary<District, int> targets,
        IReadOnlyList<GameId> activeTagIds,
        Dictionary<GameId, RegionTagSpawnRuleDefinition> rulesByTag,
        Dictionary<GameId, int> counts)
    {
        while (true)
        {
            int lowestCount = int.MaxValue;
            var candidateGroup = new List<GameId>();
            for (int index = 0; index < activeTagIds.Count; index++)
            {
                GameId tagId = activeTagIds[index];
                int count = GetCount(tagId, counts);
                if (count >= GetMaximum(tagId, rulesByTag) ||
                    !HasValidRegion(tagId, districts, targets, rulesByTag))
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
                    candidateGroup.Add(tagId);
                }
            }

            if (candidateGroup.Count == 0)
            {
                return;
            }

            GameId selected = candidateGroup[UnityEngine.Random.Range(0, candidateGroup.Count)];
            if (!TryPlace(selected, districts, targets, rulesByTag, counts))
            {
                return;
            }
        }
    }

    /// <summary>
    /// With allowTargetExpansion the room check uses maximumCapacity, otherwise the district's
    /// target. Invalid, non-automatic or maxed-out tags are rejected before any search.
    /// </summary>
    static bool TryPlace(
        GameId tagId,
        IReadOnlyList<District> districts,
        Dictionary<District, int> targets,
        Dictionary<GameId, RegionTagSpawnRuleDefinition> rulesByTag,
        Dictionary<GameId, int> counts,
        bool allowTargetExpansion = false,
        int maximumCapacity = 0)
    {
        if (!tagId.IsValid ||
            !IsAutomaticSpawnAllowed(tagId, rulesByTag) ||
            GetCount(tagId, counts) >= GetMaximum(tagId, rulesByTag))
        {
            return false;
        }

        var candidates = districts
            .Where(district => CanPlace(tagId, district, targets, rulesByTag, allowTargetExpansion, maximumCapacity))
            .ToList();
        // Distance is measured to the nearest district already carrying the tag, locked placements
        // included, so new copies spread away from them.
        District chosen = RegionPlacementUtility
            .SelectMostDistant(candidates, district => district?.districtInfo != null && district.districtInfo.HasTag(tagId));
        if (chosen?.districtInfo == null || !chosen.districtInfo.AddTag(tagId))
        {
            return false;
        }
        // Keeps the target no smaller than the district's tag count after an expanded placement.
        if (allowTargetExpansion && chosen.districtInfo.RegionTagIds.Count > targets[chosen])
        {
            targets[chosen] = chosen.districtInfo.RegionTagIds.Count;
        }
        counts[tagId] = GetCount(tagId, counts) + 1;
        return true;
    }

    static bool HasValidRegion(
        GameId tagId,
        IReadOnlyList<District> districts,
        Dictionary<District, int> targets,
        Dictionary<GameId, RegionTagSpawnRuleDefinition> rulesByTag)
    {
        for (int index = 0; index < districts.Count; index++)
        {
            if (CanPlace(tagId, districts[index], targets, rulesByTag))
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Needs districtInfo, a target entry, the tag not yet present, room below the target or below
    /// maximumCapacity, and no incompatibility with any present tag, checked in both directions.
    /// </summary>
    static bool CanPlace(
        GameId tagId,
        District district,
        Dictionary<District, int> targets,
        Dictionary<GameId, RegionTagSpawnRuleDefinition> rulesByTag,
        bool allowTargetExpansion = false,
        int maximumCapacity = 0)
    {
        if (district?.districtInfo == null ||
            !targets.TryGetValue(district, out int targetCount) ||
            district.districtInfo.HasTag(tagId))
        {
            return false;
        }

        int capacity = allowTargetExpansion ? maximumCapacity : targetCount;
        if (district.districtInfo.RegionTagIds.Count >= capacity)
        {
            return false;
        }

        for (int index = 0; index < district.districtInfo.RegionTagIds.Count; index++)
        {
            if (AreIncompatible(tagId, district.districtInfo.RegionTagIds[index], rulesByTag))
            {
                return false;
            }
        }
        return true;
    }

    static bool AreIncompatible(
        GameId first,
        GameId second,
        Dictionary<GameId, RegionTagSpawnRuleDefinition> rulesByTag)
        => RuleContainsIncompatibility(first, second, rulesByTag) ||
           RuleContainsIncompatibility(second, first, rulesByTag);

    /// <summary>
    /// A tag without a rule, or a rule with a null list, declares no incompatibilities; otherwise
    /// the list is scanned with ==.
    /// </summary>
    static bool RuleContainsIncompatibility(
        GameId source,
        GameId candidate,
        Dictionary<GameId, RegionTagSpawnRuleDefinition> rulesByTag)
    {
        if (!rulesByTag.TryGetValue(source, out RegionTagSpawnRuleDefinition rule) ||
            rule.IncompatibleTagIds == null)
        {
            return false;
        }

        for (int index = 0; index < rule.IncompatibleTagIds.Count; index++)
        {
            if (rule.IncompatibleTagIds[index] == candidate)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Defaults to 0 when there is no rule or MinCount is negative.
    /// </summary>
    static int GetMinimum(
        GameId tagId,
        Dictionary<GameId, RegionTagSpawnRuleDefinition> rulesByTag)
        => rulesByTag.TryGetValue(tagId, out RegionTagSpawnRuleDefinition rule) && rule.MinCount >= 0
            ? rule.MinCount
            : 0;

    static bool IsAutomaticSpawnAllowed(
        GameId tagId,
        Dictionary<GameId, RegionTagSpawnRuleDefinition> rulesByTag)
        => !rulesByTag.TryGetValue(tagId, out RegionTagSpawnRuleDefinition rule) ||
           rule.AllowAutomaticSpawn;

    /// <summary>
    /// A negative MaxCount, such as the default -1, means unlimited.
    /// </summary>
    static int GetMaximum(
        GameId tagId,
        Dictionary<GameId, RegionTagSpawnRuleDefinition> rulesByTag)
        => rulesByTag.TryGetValue(tagId, out RegionTagSpawnRuleDefinition rule) && rule.MaxCount >= 0
            ? rule.MaxCount
            : int.MaxValue;

    static int GetCount(GameId tagId, Dictionary<GameId, int> counts)
        => counts.TryGetValue(tagId, out int count) ? count : 0;
}
