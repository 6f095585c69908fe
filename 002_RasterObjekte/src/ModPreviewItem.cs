/*
 * One row in a mod list: Create fills the name, author, activation toggle, error icon and details
 * tooltip from a DiscoveredMod, and ToggleChanged passes the user's choice to ModManager for the
 * next new session. ToggleChanged checks the mod stored by Create, so Create has to run first.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using System.Text;
using UnityEngine.Localization;
using UnityEngine.Localization.Settings;
using UnityEngine.Localization.Components;
using UnityEngine.Events;
using System;
using UnityEngine.Serialization;

public class ModPreviewItem : MonoBehaviour
{
    DiscoveredMod discoveredMod;

    [SerializeField] private TMP_Text modName;
    [SerializeField] private TMP_Text modAuthor;
    [SerializeField] private Image modImage;

    [SerializeField] private Button modDetailsButton;

    [SerializeField] private Toggle activateModToggle;

    [SerializeField] private TooltipTriggerSimpleString detailsTooltip;
    [SerializeField] private LocalizedString detailsTitle;

    [Header("Error")]
    [SerializeField] private GameObject errorIcon;
    [SerializeField] private TooltipTriggerLocalizedString errorIconTooltip;
    [SerializeField] private LocalizedString modErrorTitle;

    [SerializeField] private LocalizedString parseError;
    [SerializeField] private LocalizedString modVersionNotSupported;
    [SerializeField] private LocalizedString gameVersionNotSupported;

    public void Create(DiscoveredMod discoveredMod, bool selected)
    {
        this.discoveredMod = discoveredMod;

        // An empty display name falls back to the mod id.
        modName.text = string.IsNullOrEmpty(discoveredMod.DisplayName) ? discoveredMod.ModId : discoveredMod.DisplayName;
        modAuthor.text = string.IsNullOrEmpty(discoveredMod.Author) ? "" : discoveredMod.Author;
        modImage.gameObject.SetActive(false);

        bool valid = discoveredMod.IsValid;
        activateModToggle.gameObject.SetActive(true);
        // An invalid mod's toggle can't be used and is never shown as on; setting it without
        // notify means building the row raises no value-changed event.
        activateModToggle.interactable = valid;
        activateModToggle.SetIsOnWithoutNotify(valid && selected);

        errorIcon.SetActive(!valid);
        // With a tooltip set, an invalid mod's toggle is hidden and its error message shows in
        // bold red in the error-icon tooltip.
        if (!valid && errorIconTooltip != null)
        {
            activateModToggle.gameObject.SetActive(false);
            errorIconTooltip.InitializeRaw($"<color=red><b>{discoveredMod.ErrorMessage}</b></color>", modErrorTitle.GetLocalizedString());
        }

        detailsTooltip.Initialize(detailsTitle.GetLocalizedString(), BuildDiscoveredModDetails(discoveredMod));
    }

    public void ToggleChanged(bool isOn)
    {
        // Ignored before Create or for an invalid mod, so invalid mods are never selected here.
        if (discoveredMod == null || !discoveredMod.IsValid)
            return;

        ModManager.SetModSelectedForNextNewSession(discoveredMod.ModId, isOn);
    }

    /// <summary>
    /// Adds one line each for description, version, author, character count and, for invalid mods,
    /// the error, skipping empty ones; Trim drops the final newline, and a mod with none of these
    /// gives an empty string.
    /// </summary>
    private static string BuildDiscoveredModDetails(DiscoveredMod mod)
    {
        var sb = new StringBuilder();

        if (!string.IsNullOrEmpty(mod.Description))
            sb.AppendLine(mod.Description);

        if (!string.IsNullOrEmpty(mod.Version))
            sb.AppendLine("Version: " + mod.Version);

        if (!string.IsNullOrEmpty(mod.Author))
            sb.AppendLine("Author: " + mod.Author);

        if (mod.Characters != null && mod.Characters.Count > 0)
            sb.AppendLine($"Characters: {mod.Characters.Count}");

        if (!mod.IsValid && !string.IsNullOrEmpty(mod.ErrorMessage))
            sb.AppendLine("<color=red><b>Error: " + mod.ErrorMessage + "</b></color>");

        return sb.ToString().Trim();
    }

}
