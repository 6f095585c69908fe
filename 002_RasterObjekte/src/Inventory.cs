using System.Collections.Generic;
using Newtonsoft.Json;

/// <summary>
/// The items a Unit or a Country holds. Copies of one item with the same integrity share an entry;
/// a unit holds at most InventoryCapacity entries, a country has no limit.
/// </summary>
public class Inventory
{
    [JsonProperty]
    private List<InventoryEntry> entries = new List<InventoryEntry>();

    [JsonIgnore]
    public IReadOnlyList<InventoryEntry> Entries => entries;

    /// <summary>
    /// Adds the item and activates its effects on the owner. False with a reason when the item is
    /// unknown, does not fit the owner or there is no free slot. A given item keeps its integrity.
    /// </summary>
    public bool TryAdd(GameId itemId, int quantity, IInventoryOwner owner, out string reason, float integrity = InventoryEntry.DefaultIntegrity)
    {
        if (!itemId.IsValid || quantity < 1)
        {
            reason = "A valid item and a positive quantity are required.";
            return false;
        }

        ItemDefinition definition = null;
        if (ResourcesManager.Instance == null || !ResourcesManager.Instance.TryGetItemDefinition(itemId, out definition))
        {
            reason = $"Item '{itemId}' is not registered.";
            return false;
        }

        if (owner is Unit unit && !unit.CanReceiveItem(definition, out reason))
        {
            return false;
        }

        InventoryEntry entry = entries.Find(item => item.CanMerge(itemId, integrity));
        if (entry != null)
        {
            entry.Add(quantity);
        }
        else
        {
            if (owner is Unit owningUnit && entries.Count >= owningUnit.InventoryCapacity)
            {
                reason = "No free inventory slot.";
                return false;
            }
            entries.Add(new InventoryEntry(itemId, quantity, integrity));
        }

        definition.Activate(owner);
        reason = null;
        return true;
    }

    /// <summary>
    /// Takes one copy of the item with that integrity and deactivates its effects on the owner.
    /// False when there is none.
    /// </summary>
    public bool TryRemove(GameId itemId, float integrity, IInventoryOwner owner)
    {
        InventoryEntry entry = entries.Find(item => item.CanMerge(itemId, integrity));
        if (entry == null)
        {
            return false;
        }

        entry.Add(-1);
        if (entry.Quantity < 1)
        {
            entries.Remove(entry);
        }

        if (ResourcesManager.Instance != null && ResourcesManager.Instance.TryGetItemDefinition(itemId, out ItemDefinition definition))
        {
            definition.Deactivate(owner);
        }
        return true;
    }
}
