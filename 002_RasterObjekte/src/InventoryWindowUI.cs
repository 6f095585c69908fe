using TMPro;
using UnityEngine;

/// <summary>
/// The inventory window: shows the name and full description of the item selected in any of its
/// inventory rows.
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
}
