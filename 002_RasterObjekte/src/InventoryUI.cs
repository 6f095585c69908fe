using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One owner's inventory as a row of slots; clicking a slot selects it and drops the previous
/// selection.
/// </summary>
public class InventoryUI : MonoBehaviour
{
    [SerializeField] private InventoryItemUI itemPrefab;
    [SerializeField] private Transform itemsParent;

    private readonly List<InventoryItemUI> items = new List<InventoryItemUI>();

    public InventoryItemUI SelectedItem { get; private set; }

    /// <summary>
    /// Builds one slot for each entry of the owner's inventory; targetOwner is who would receive or
    /// use the item.
    /// </summary>
    public void Show(IInventoryOwner owner, Inventory inventory, IInventoryOwner targetOwner, InventoryWindowUI windowUI = null)
    {
        for (int i = 0; i < items.Count; i++)
        {
            if (items[i] != null) Destroy(items[i].gameObject);
        }
        items.Clear();
        SelectedItem = null;

        if (inventory == null)
            return;

        for (int i = 0; i < inventory.Entries.Count; i++)
        {
            InventoryEntry entry = inventory.Entries[i];
            InventoryItemUI item = Instantiate(itemPrefab, itemsParent);
            item.Initialize(this, windowUI, owner, targetOwner, entry.ItemId, entry.Integrity, false);
            items.Add(item);
        }
    }

    public void SelectItem(InventoryItemUI item)
    {
        if (SelectedItem != null && SelectedItem != item)
            SelectedItem.SetSelected(false);

        SelectedItem = item;
        if (item != null)
            item.SetSelected(true);
    }
}
