/*
 * Draws one inventory slot and turns clicks on it into a selection request. Initialize stores the
 * item id, source and target owners, integrity and lock flag, then looks up the item definition
 * through ResourcesManager. From these it sets the icon, artifact background, lock icon, hover
 * trigger, tooltip and integrity label. A slot is selectable only when it is unlocked and its
 * definition was found; clicks on any other slot do nothing.
 */
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class InventoryItemUI : MonoBehaviour, IPointerClickHandler
{
    [SerializeField] private Image itemImage;
    [SerializeField] private GameObject artifactBackgroundEffect;
    [SerializeField] private GameObject lockIcon;
    [SerializeField] private EventTrigger hoverEventTrigger;
    [SerializeField] private GameObject hoverImage;
    [SerializeField] private GameObject selectionImage;
    [SerializeField] private TooltipTriggerSimpleString tooltip;
    [SerializeField] private TMP_Text integrityText;
    [SerializeField] private Color highIntegrityColor = Color.green;
    [SerializeField] private Color lowIntegrityColor = Color.red;

    private InventoryUI inventoryUI;
    private InventoryWindowUI windowUI;
    private ItemDefinition definition;
    private bool isSelectable;

    public IInventoryOwner SourceOwner { get; private set; }

    public IInventoryOwner TargetOwner { get; private set; }

    public GameId ItemId { get; private set; }

    public float Integrity { get; private set; }

    public bool IsLocked { get; private set; }

    public ItemDefinition Definition => definition;

    public void Initialize(InventoryUI inventoryUI, InventoryWindowUI windowUI, IInventoryOwner sourceOwner, IInventoryOwner targetOwner, GameId itemId, float integrity, bool isLocked)
    {
        this.inventoryUI = inventoryUI;
        this.windowUI = windowUI;
        SourceOwner = sourceOwner;
        TargetOwner = targetOwner;
        ItemId = itemId;
        Integrity = integrity;
        IsLocked = isLocked;

        // Reset first, so a failed lookup or a missing ResourcesManager leaves no definition from
        // a previous item on a reused slot.
        definition = null;
        if (ResourcesManager.Instance != null)
            ResourcesManager.Instance.TryGetItemDefinition(itemId, out definition);

        isSelectable = !isLocked && definition != null;

        if (itemImage != null)
        {
            // With no definition or no icon the image is disabled rather than drawn with an empty
            // sprite.
            itemImage.enabled = definition?.itemIcon != null;
            itemImage.sprite = definition?.itemIcon;
        }

        if (artifactBackgroundEffect != null)
            artifactBackgroundEffect.SetActive(definition != null && definition.isArtifact);

        if (lockIcon != null)
            lockIcon.SetActive(isLocked);

        if (hoverEventTrigger != null)
            hoverEventTrigger.enabled = isSelectable;

        if (hoverImage != null)
            hoverImage.SetActive(false);

        // Each Initialize starts the slot unselected.
        SetSelected(false);
        ConfigureTooltip();
        ConfigureIntegrity();
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        Select();
    }

    public void Select()
    {
        if (!isSelectable)
            return;

        // Either receiver may be null; both are told when present.
        inventoryUI?.SelectItem(this);
        windowUI?.SelectItem(this);
    }

    public void SetSelected(bool selected)
    {
        if (selectionImage != null)
            selectionImage.SetActive(selected);
    }

    private void ConfigureTooltip()
    {
        if (tooltip == null)
            return;

        tooltip.enabled = isSelectable;
        if (!isSelectable)
            return;

        // Falls back to the item id as title when the localized name is missing or empty.
        string name = definition.itemName == null || definition.itemName.IsEmpty ? ItemId.ToString() : definition.itemName.GetLocalizedString();
        tooltip.Initialize(name, definition.GetFullDescription());
    }

    private void ConfigureIntegrity()
    {
        if (integrityText == null)
            return;

        if (definition == null || definition.hasInfiniteIntegrity)
        {
            integrityText.gameObject.SetActive(false);
            return;
        }

        integrityText.gameObject.SetActive(true);
        // A negative max counts as 0. Integrity 37.2 of 50 shows "38/50", since both round up, and
        // a colour 74% of the way from low to high; a max of 0 uses the low colour and avoids
        // dividing by zero.
        float maxIntegrity = Mathf.Max(0f, definition.maxIntegrity);
        integrityText.text = string.Format("{0}/{1}", Mathf.CeilToInt(Integrity), Mathf.CeilToInt(maxIntegrity));
        float ratio = maxIntegrity > 0f ? Mathf.Clamp01(Integrity / maxIntegrity) : 0f;
        integrityText.color = Color.Lerp(lowIntegrityColor, highIntegrityColor, ratio);
    }
}
