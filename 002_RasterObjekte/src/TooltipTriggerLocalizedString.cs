/*
 * Tooltip trigger that, after the base delay, shows either the localized header and content or raw
 * strings, whichever the last Initialize or InitializeRaw call chose. The content can carry
 * smart-format variables set through the SetLocilizedStringContentVariable overloads.
 */
using UnityEngine;
using UnityEngine.Localization;

public class TooltipTriggerLocalizedString : TooltipTriggerBase
{
    [SerializeField] LocalizedString headerText;
    [SerializeField] LocalizedString contentText;
    public LocalizedString ContentText
    {
        get { return contentText; }
        set
        { contentText = value; }
    }
    string rawHeaderText;
    string rawContentText;
    /// <summary>
    /// False by default, so the serialized localized strings are used until InitializeRaw is
    /// called.
    /// </summary>
    bool useRawText;
    public void Initialize(LocalizedString contentText, LocalizedString headerText)
    {
        this.headerText = headerText;
        this.contentText = contentText;

        useRawText = false;
    }
    public void InitializeRaw(string contentText, string headerText)
    {
        this.rawHeaderText = headerText;
        this.rawContentText = contentText;

        useRawText = true;
    }

    public void SetLocilizedStringContentVariable(string variableName, string variableValue)
    {
        this.contentText[variableName] = new UnityEngine.Localization.SmartFormat.PersistentVariables.StringVariable { Value = variableValue };
    }
    public void SetLocilizedStringContentVariable(string variableName, int variableValue)
    {
        this.contentText[variableName] = new UnityEngine.Localization.SmartFormat.PersistentVariables.IntVariable { Value = variableValue };
    }

    // Вызывается после задержки, если мышь всё ещё над объектом
    protected override void ReadyToShow()
    {
        // The flag is cleared when the pointer leaves or the object is disabled, so a late call
        // shows nothing.
        if (stillWaitingForTooltip)
        {
            if (useRawText)
            {
                Tooltip.Show(rawHeaderText, rawContentText);
            }
            else
            {
                string header = null;
                // A missing or empty header stays null, and Tooltip.Show then hides the header
                // line.
                if (headerText != null && !headerText.IsEmpty)

                {
                    header = headerText.GetLocalizedString();
                }
                Tooltip.Show(header, contentText.GetLocalizedString());
            }
        }
    }
}
