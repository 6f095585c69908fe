/*
 * Drives one ability icon in the UI. Initialize fills the icon, the action-point pips and a short
 * hint, and locks the item when the ability belongs to the other side or the current battle unit
 * cannot use it. OpenTooltip builds the full localized tooltip on demand, and CloseTooltip hides
 * it. Clicks arrive through the Holdable release event wired in Awake. They are forwarded to
 * BattleManager.abilitySelected only when a battle manager was given, the item is on the same side
 * and it is not locked. Without a battle manager the item is display-only, as in a collection
 * menu.
 */
using UnityEngine;
using UnityEngine.Localization;
using UnityEngine.UI;

public class AbilityUIitem : MonoBehaviour
{
    private Ability abilityInfo;
    private int abilityIndex;
    /// <summary>
    /// False when the ability belongs to the opposing side. Such items are blocked in battle and
    /// never forward presses.
    /// </summary>
    private bool theSameSide;
    private E_AbilityType abilityType;

    /// <summary>
    /// Null outside battle. The blocking checks, the red pips and click forwarding all depend on it
    /// being set.
    /// </summary>
    private BattleManager battleManager;

    [SerializeField] private Image abilityArt;
    [SerializeField] private Image abilityArtOnTooltip;
    [SerializeField] private GameObject tooltipPanel;
    [SerializeField] private GameObject abilityHighlighter;
    [SerializeField] private TMPro.TMP_Text abilityTypeText;
    [SerializeField] private TMPro.TMP_Text abilityNameText;
    [SerializeField] private TMPro.TMP_Text armyActionPointsRequerementText;
    [SerializeField] private TMPro.TMP_Text abilityDescription;
    [SerializeField] private Holdable holdable;
    [SerializeField] private AudioSource audioSource;
    [SerializeField] private GameObject abilityBlockerGameObject;
    [SerializeField] private TMPro.TMP_Text abilityEffectMiniPreviewText;
    [SerializeField] private GameObject actionPointsMiniPreviewContainer;
    [SerializeField] private GameObject actionPointsSpendingItemPrefab;

    /// <summary>
    /// Set only by BlockAbility and never cleared here. ButtonPressed refuses presses while it is
    /// true.
    /// </summary>
    private bool isLocked;

    private void Start()
    {

    }

    private void Update()
    {

    }

    /// <summary>
    /// Must run before the item is shown or clicked, because every other method reads the fields
    /// stored here. The blocker starts hidden and is shown again only through BlockAbility.
    /// </summary>
    public void Initialize(Ability abilityInfo, int abilityIndex, E_AbilityType abilityType, BattleManager battleManager = null, bool theSameSide = true)
    {
        this.abilityInfo = abilityInfo;
        this.abilityIndex = abilityIndex;
        this.abilityType = abilityType;
        this.battleManager = battleManager;
        this.theSameSide = theSameSide;
        abilityArt.sprite = abilityInfo.Icon;
        abilityBlockerGameObject.SetActive(false);

        if (battleManager != null)
        {
            if (!theSameSide)
            {
                BlockAbility();
            }

            // Asks the unit whose turn it is, so an item on the player's own side can still be
            // locked. Calling BlockAbility a second time after the side check only repeats the
            // same two assignments.
            if (!battleManager.GetCurrentUnit().unit.CheckAbilityAvailability(abilityIndex))
            {
                BlockAbility();
            }
        }

        // Instantiate the required action points amount.
        if (abilityInfo.ActionPointsChange < 0)
        {
            // Creates one pip per point spent: a change of -3 creates three pips under the preview
            // container, and a zero or positive change creates none.
            for (int i = 0; i < Mathf.Abs(abilityInfo.ActionPointsChange); i++)
            {
                GameObject actionPointsSpendingItem = Instantiate(actionPointsSpendingItemPrefab, actionPointsMiniPreviewContainer.transform);
                if (battleManager != null)
                {
                    // In battle, a pip turns red when the current unit lacks the action points for
                    // this ability.
                    if (!battleManager.GetCurrentUnit().unit.CheckIfActionPointsEnough(abilityIndex))
                    {
                        actionPointsSpendingItem.GetComponent<Image>().color = Color.red;
                    }
                }
            }
        }

        // Unless the ability overrides its hint, the mini preview shows the first entry of
        // Variables, or stays empty when that list is empty.
        if (!abilityInfo.OverideAbilityHintText)
        {
            abilityEffectMiniPreviewText.text = "";
            if (abilityInfo.Variables.Count > 0)
            {
                abilityEffectMiniPreviewText.text = abilityInfo.Variables[0].variable.ToString();
            }
        }
        else
        {
            abilityEffectMiniPreviewText.text = abilityInfo.OverridedAbilityHintText;
        }
            
    }

    public void BlockAbility()
    {
        Debug.Log("blocking ability.");
        isLocked = true;
        abilityBlockerGameObject.SetActive(true);
    }

    /// <summary>
    /// Rebuilds all tooltip text on every call, so the text follows the current locale. Initialize
    /// must have run first, because abilityInfo is read throughout.
    /// </summary>
    public void OpenTooltip()
    {
        tooltipPanel.SetActive(true);
        ResourcesManager resMan = ResourcesManager.Instance;
        abilityArtOnTooltip.sprite = abilityArt.sprite;

        // Only Active and Passive set the label; any other type keeps whatever text was there
        // before.
        switch (abilityType)
        {
            case E_AbilityType.Active:
                abilityTypeText.text = resMan.GetLocilizedString("UI", "Active Ability");
                break;
            case E_AbilityType.Passive:
                abilityTypeText.text = resMan.GetLocilizedString("UI", "Passive Ability");
                break;
        }

        abilityNameText.text = abilityInfo.AbilityName;

        LocalizedString localizedString;

        // The table entry is chosen by the sign of ActionPointsChange. Both nonzero branches pass
        // the raw value, sign included, into the {variable} placeholder.
        if (abilityInfo.ActionPointsChange == 0)
        {
            localizedString = new LocalizedString()
            {
                TableReference = "UI",
                TableEntryReference = "Action Points not required"
            };
        }
        else if (abilityInfo.ActionPointsChange > 0)
        {
            localizedString = new LocalizedString()
            {
                TableReference = "UI",
                TableEntryReference = "Will add +{variable} Action Points"
            };
            localizedString["variable"] = new UnityEngine.Localization.SmartFormat.PersistentVariables.IntVariable() { Value = abilityInfo.ActionPointsChange };
        }
        else
        {
            localizedString = new LocalizedString()
            {
                TableReference = "UI",
                TableEntryReference = "Will need -{variable} Action Points"
            };
            localizedString["variable"] = new UnityEngine.Localization.SmartFormat.PersistentVariables.IntVariable() { Value = abilityInfo.ActionPointsChange };
        }

        armyActionPointsRequerementText.text = localizedString.GetLocalizedString();

        abilityDescription.text = abilityInfo.GetAbilityDescriptionText();

        // Conditions are listed only for abilities that add action points, each on its own line
        // with no newline after the last. With two conditions A and B, this appends a newline, A,
        // a newline, then B.
        if (abilityInfo.ActionPointsChange > 0)
        {
            abilityDescription.text += "\n";
            for (int i = 0; i < abilityInfo.AbilityConditions.Count; i++)
            {
                abilityDescription.text += abilityInfo.AbilityConditions[i].GetConditionText() + (abilityInfo.AbilityConditions.Count - 1 == i ? "" : "\n");
            }
        }

        // Active abilities also list their allowed targets after a blank line, in the order self,
        // allies, enemies, each followed by a space.
        if (abilityType == E_AbilityType.Active)
        {
            abilityDescription.text += $"\n\n{resMan.GetLocilizedString("UI", "Can be used on")}:\n";

            if (abilityInfo.AllowEffectOnSelf)
            {
                abilityDescription.text += resMan.GetLocilizedString("Names_and_Terms", "play_as_yourself") + " ";
            }

            if (abilityInfo.AllowEffectOnTeammates)
            {
                abilityDescription.text += resMan.GetLocilizedString("UI", "allies") + " ";
            }

            if (abilityInfo.AllowEffectOnEnemies)
            {
                abilityDescription.text += resMan.GetLocilizedString("UI", "enemies") + " ";
            }
        }

        // Activate the voice line.
        if (!GameManager.Instance.IsInBattleMode)
        {
            // Outside battle mode, opening the tooltip also plays the ability's voice line on this
            // item's AudioSource.
            abilityInfo.PlayAbilityAudioLine(audioSource, null);
        }
    }
    public void CloseTooltip()
    {
        tooltipPanel.SetActive(false);
    }

    /// <summary>
    /// Both rejections only log a message. An accepted press raises the static
    /// BattleManager.abilitySelected event carrying only this item's index.
    /// </summary>
    public void ButtonPressed()
    {
        if (battleManager != null && theSameSide)
        {
            if (!isLocked)
            {
                Debug.Log("Ability Activation request. Accepting...");
                BattleManager.abilitySelected?.Invoke(abilityIndex);
            }
            else
            {
                Debug.Log("Ability Locked. Not accepting.");
                return;
            }
        }
        else
        {
            Debug.Log("Ability Activation request but as enemy or in the Collection menu. Not accepting.");
            return;
        }
    }

    /// <summary>
    /// Shows the highlighter only when index equals this item's abilityIndex and hides it
    /// otherwise. Calling this on every item with the same index therefore leaves one highlighted
    /// when the indexes are unique.
    /// </summary>
    public void HighlightSelectedAbility(int index)
    {
        if (index == abilityIndex)
        {
            abilityHighlighter.SetActive(true);
        }
        else
        {
            abilityHighlighter.SetActive(false);
        }
    }

    private void Awake()
    {
        // Because the subscription is made in Awake, a release can reach ButtonPressed before
        // Initialize runs. Until then battleManager is null, so the press is rejected.
        holdable.OnClickRelease += ButtonPressed;
    }
}
