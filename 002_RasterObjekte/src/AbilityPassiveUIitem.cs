/*
 * Displays one passive ability as a UI icon. Initialize stores the ability and its slot index,
 * shows its icon and hides the blocker overlay. OpenTooltip then fills the tooltip panel from that
 * stored ability. When HighlightSelectedAbility is called on several items with the same index,
 * only the item whose slot matches lights up.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class AbilityPassiveUIitem : MonoBehaviour
{
    AbilityPassive abilityInfo;
    int abilityIndex;
    bool theSameSide;

    private BattleManager battleManager;
    [SerializeField] private Image abilityArt;
    [SerializeField] private Image abilityArtOnTooltip;
    [SerializeField] private GameObject tooltipPanel;
    [SerializeField] private GameObject abilityHighlighter;
    [SerializeField] private TMP_Text abilityTypeText;
    [SerializeField] private TMP_Text abilityNameText;
    [SerializeField] private TMP_Text abilityDescription;
    [SerializeField] private Holdable holdable;
    [SerializeField] private AudioSource audioSource;
    [SerializeField] private GameObject abilityBlockerGameObject;


    private bool isLocked;
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    /// <summary>
    /// Must run before OpenTooltip, which reads abilityInfo. It also hides the blocker, so calling
    /// it again after BlockAbility clears the overlay.
    /// </summary>
    public void Initialize(AbilityPassive abilityInfo, int abilityIndex, BattleManager battleManager = null, bool theSameSide = true)
    {
        this.abilityInfo = abilityInfo;
        this.abilityIndex = abilityIndex;
        this.battleManager = battleManager;
        this.theSameSide = theSameSide;
        abilityArt.sprite = abilityInfo.Icon;
        abilityBlockerGameObject.SetActive(false);
    }
    public void BlockAbility()
    {
        Debug.Log("blocking passive ability.");
        isLocked = true;
        abilityBlockerGameObject.SetActive(true);
    }

    public void OpenTooltip()
    {
        tooltipPanel.SetActive(true);
        ResourcesManager resourcesManager = ResourcesManager.Instance;
        // The tooltip copies whatever sprite the item currently shows instead of reading the icon
        // from the ability again.
        abilityArtOnTooltip.sprite = abilityArt.sprite;
        abilityNameText.text = abilityInfo.AbilityName;
        abilityDescription.text = abilityInfo.AbilityDescription;
    }

    public void CloseTooltip()
    {
        tooltipPanel.SetActive(false);
    }

    /// <summary>
    /// Every non-matching index switches the highlighter off. For example, index 2 lights the item
    /// initialized with 2 and clears any earlier highlight on the others.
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

    void Awake()
    {

    }
}
