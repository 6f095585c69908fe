/*
 * Serializable per-tag spawn rule read by the region tag distributor. It sets whether the tag may
 * be placed automatically, which tags may not share a region with it, and minimum and maximum
 * counts; a negative count makes the distributor use its defaults of minimum 0 and no maximum.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class RegionTagSpawnRuleDefinition
{
    [SerializeField]
    [GameIdPicker(typeof(RegionTagSO))]
    GameId tagId;

    [SerializeField]
    bool allowAutomaticSpawn = true;

    [SerializeField]
    [GameIdPicker(typeof(RegionTagSO))]
    List<GameId> incompatibleTagIds = new List<GameId>();

    /// <summary>
    /// The Min attribute keeps inspector values at -1 or above, and -1 serves as the unset value.
    /// </summary>
    [SerializeField]
    [Min(-1)]
    int minCount = -1;

    [SerializeField]
    [Min(-1)]
    int maxCount = -1;

    public RegionTagSpawnRuleDefinition()
    {
    }

    public RegionTagSpawnRuleDefinition(
        GameId tagId,
        IEnumerable<GameId> incompatibleTagIds = null,
        int minCount = -1,
        int maxCount = -1,
        bool allowAutomaticSpawn = true)
    {
        this.tagId = tagId;
        this.allowAutomaticSpawn = allowAutomaticSpawn;
        // Copies the given sequence into a new list, so later changes to the caller's collection
        // do not alter the rule.
        this.incompatibleTagIds = incompatibleTagIds != null
            ? new List<GameId>(incompatibleTagIds)
            : new List<GameId>();
        this.minCount = minCount;
        this.maxCount = maxCount;
    }

    public GameId TagId => tagId;
    public bool AllowAutomaticSpawn => allowAutomaticSpawn;
    public IReadOnlyList<GameId> IncompatibleTagIds => incompatibleTagIds;
    public int MinCount => minCount;
    public int MaxCount => maxCount;
}
