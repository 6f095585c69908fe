/*
 * Tooltip trigger that shows fixed header and content strings after the base delay; Initialize
 * replaces both at runtime.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class TooltipTriggerSimpleString : TooltipTriggerBase, IPointerEnterHandler, IPointerExitHandler
{
    [SerializeField] string headerText;
    [SerializeField] string contentText;

    public void Initialize(string headerText, string contentText)
    {
        this.headerText = headerText;
        this.contentText = contentText;
    }

    protected override void ReadyToShow()
    {
        if (stillWaitingForTooltip)
        {
            Tooltip.Show(headerText, contentText);
        }
    }
}
