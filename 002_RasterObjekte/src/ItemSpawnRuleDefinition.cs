/*
 * Holds the spawn rule for one item: whether the item may be spawned automatically, the region
 * tags it requires or excludes, the items it cannot be combined with, and minimum and maximum
 * counts. The inspector attributes keep both counts at -1 or above, and both default to -1.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class ItemSpawnRuleDefinition
{
    [GameIdPicker(typeof(ItemSO))] public GameId gameId;
    public bool allowAutomaticSpawn = true;
    [GameIdPicker(typeof(RegionTagSO))] public List<GameId> requiredRegionTagIds = new List<GameId>();
    [GameIdPicker(typeof(RegionTagSO))] public List<GameId> excludedRegionTagIds = new List<GameId>();
    [GameIdPicker(typeof(ItemSO))] public List<GameId> incompatibleItemIds = new List<GameId>();
    [Min(-1)] public int maxCount = -1;
    [Min(-1)] public int minCount = -1;

    /// <summary>
    /// Keeps the field initializers, so the lists start empty and the counts start at -1.
    /// </summary>
    public ItemSpawnRuleDefinition()
    {
    }

    /// <summary>
    /// The minCount parameter comes before maxCount, the reverse of the field order. Null sequences
    /// become empty lists. Non-null sequences are copied into new lists, so later changes to the
    /// caller's collection do not reach the rule.
    /// </summary>
    public ItemSpawnRuleDefinition(GameId gameId, IEnumerable<GameId> requiredRegionTagIds = null, IEnumerable<GameId> excludedRegionTagIds = null, IEnumerable<GameId> incompatibleItemIds = null, int minCount = -1, int maxCount = -1, bool allowAutomaticSpawn = true)
    {
        this.gameId = gameId;
        this.allowAutomaticSpawn = allowAutomaticSpawn;
        this.requiredRegionTagIds = requiredRegionTagIds == null ? new List<GameId>() : new List<GameId>(requiredRegionTagIds);
        this.excludedRegionTagIds = excludedRegionTagIds == null ? new List<GameId>() : new List<GameId>(excludedRegionTagIds);
        this.incompatibleItemIds = incompatibleItemIds == null ? new List<GameId>() : new List<GameId>(incompatibleItemIds);
        this.minCount = minCount;
        this.maxCount = maxCount;
    }
}
