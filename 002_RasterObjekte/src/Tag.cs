/*
 * Shows one tag from a TagSO as name text, background colour, an optional icon and a tooltip.
 * UnitInfoUI creates the instances and calls Initialize once on each.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class Tag : MonoBehaviour, UnityEngine.EventSystems.IPointerEnterHandler, UnityEngine.EventSystems.IPointerExitHandler
{
    [SerializeField] private TMP_Text tagNameText;
    [SerializeField] private Image background;
    [SerializeField] private Image iconImage;

    [SerializeField] private TooltipTriggerLocalizedString tooltipTrigger;

    private TagSO tagInfo;

    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    public void Initialize(TagSO tagInfo)
    {
        // A null tag leaves the instance with its prefab defaults.
        if (tagInfo == null) { return; }

        this.tagInfo = tagInfo;

        tagNameText.text = tagInfo.TagNameText;
        background.color = tagInfo.TagColor;
        // The icon is optional, so a prefab without an icon image can use this component.
        if(iconImage != null)
        iconImage.sprite = tagInfo.TagIcon;

        // Runtime text goes to the tooltip as raw text; otherwise the localized description is
        // used.
        if (tagInfo.HasRuntimeText)
            tooltipTrigger.InitializeRaw(tagInfo.TagDescriptionText, null);
        else
            tooltipTrigger.Initialize(tagInfo.TagDescription, null);
    }

    public void OnPointerEnter(UnityEngine.EventSystems.PointerEventData eventData)
    {
        
    }

    public void OnPointerExit(UnityEngine.EventSystems.PointerEventData eventData)
    {
        
    }
}
