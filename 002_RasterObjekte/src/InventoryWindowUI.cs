using TMPro;
using UnityEngine;

/// <summary>
/// The inventory window: shows the name and full description of the item selected in any of its
/// inventory rows, and gives the selected item to the other side (the character or its country).
/// </summary>
public class InventoryWindowUI : MonoBehaviour
{
    [SerializeField] private TMP_Text selectedItemName;
    [SerializeField] private TMP_Text selectedItemDescription;

    public InventoryItemUI SelectedItem { get; private set; }

    public void SelectItem(InventoryItemUI item)
    {
        SelectedItem = item;
        if (item == null || item.Definition == null)
        {
            if (selectedItemName != null) selectedItemName.text = "";
            if (selectedItemDescription != null) selectedItemDescription.text = "";
            return;
        }

        // An item without a name shows its id, as the slot's tooltip does.
        ItemDefinition definition = item.Definition;
        if (selectedItemName != null)
            selectedItemName.text = definition.itemName == null || definition.itemName.IsEmpty ? item.ItemId.ToString() : definition.itemName.GetLocalizedString();
        if (selectedItemDescription != null)
            selectedItemDescription.text = definition.GetFullDescription();
    }

    /// <summary>
    /// Moves one copy of the selected item from its holder to its target and shows both rows again;
    /// when the target cannot take it, the reason replaces the description.
    /// </summary>
    public void GiveSelectedItem()
    {
        InventoryItemUI item = SelectedItem;
        if (item == null || item.SourceOwner == null || item.TargetOwner == null)
            return;

        if (!item.TargetOwner.Inventory.TryAdd(item.ItemId, 1, item.TargetOwner, out string reason, item.Integrity))
        {
            if (selectedItemDescription != null) selectedItemDescription.text = reason;
            return;
        }

        item.SourceOwner.Inventory.TryRemove(item.ItemId, item.Integrity, item.SourceOwner);
        GameManager.Instance.OpenCharacterInventory(item.SourceOwner as Unit ?? item.TargetOwner as Unit, item.SourceOwner as Country ?? item.TargetOwner as Country);
    }
}
