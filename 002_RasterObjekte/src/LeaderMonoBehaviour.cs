using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The scene side of a leader: its art, its lines and the diplomacy dialog where the player talks
/// to it, declares war on it or offers it peace.
/// </summary>
public class LeaderMonoBehaviour : MonoBehaviour
{
    public static GameManager GameManager;

    public Leader leader;
    public LeaderLines lines;
    [SerializeField] private Animator animator;

    [Header("Dialog")]
    [SerializeField] private StandartWindow dialogWindow;
    [SerializeField] private TMP_Text leaderNameText;
    [SerializeField] private TMP_Text lineText;
    [SerializeField] private Image leaderIcon;
    [SerializeField] private GameObject diplomacyButtons;
    [SerializeField] private Button declareWarButton;
    [SerializeField] private Button proposePeaceButton;
    /// <summary>
    /// Chance in percent that this leader accepts the player's offer of peace.
    /// </summary>
    [SerializeField] private int peaceAcceptanceChance = 30;

    private bool hasMetPlayer;

    public Animator Animator { get => animator; set => animator = value; }

    private Country PlayerCountry => GameManager.gameSession.GetSingleplayerPlayerCountry();

    /// <summary>
    /// The player opens the dialog: the first time the leader greets, then speaks of war or peace.
    /// </summary>
    public void OpenDialogUI()
    {
        string line;
        if (leader.IsPlayer)
        {
            line = lines != null ? lines.DefaultLine : "...";
        }
        else if (!hasMetPlayer)
        {
            line = lines != null ? lines.FirstMeetingLine : "...";
        }
        else
        {
            line = lines == null ? "..." : IsAtWarWithPlayer() ? lines.WarLine : lines.DefaultLine;
        }
        hasMetPlayer = true;
        Show(line, !leader.IsPlayer);
    }

    /// <summary>
    /// The leader says a line of its own (a reaction, a warning); with onlyLine the war and peace
    /// buttons stay hidden.
    /// </summary>
    public void OpenDialogUI(string line, bool onlyLine)
    {
        Show(line, !onlyLine && !leader.IsPlayer);
    }

    private void Show(string line, bool withDiplomacy)
    {
        if (leaderNameText != null) leaderNameText.text = leader.LeaderName;
        if (lineText != null) lineText.text = line;
        if (leaderIcon != null && leader.Country != null && ResourcesManager.Instance != null)
        {
            UnitInfo info = leader.Country.GetLeaderUnitInfo();
            if (info != null) leaderIcon.sprite = info.Icon;
        }
        if (diplomacyButtons != null) diplomacyButtons.SetActive(withDiplomacy);
        if (withDiplomacy)
        {
            bool atWar = IsAtWarWithPlayer();
            if (declareWarButton != null) declareWarButton.interactable = !atWar;
            if (proposePeaceButton != null) proposePeaceButton.interactable = atWar;
        }
        if (dialogWindow != null) dialogWindow.Open();
    }

    private bool IsAtWarWithPlayer()
    {
        Country player = PlayerCountry;
        if (player == null || leader.Country == null || player == leader.Country) return false;
        return GameManager.gameSession.FindRelationship(player.CountryId, leader.Country.CountryId).AtWar;
    }

    /// <summary>
    /// UI button: the player declares war on this leader.
    /// </summary>
    public void DeclareWarButton()
    {
        if (IsAtWarWithPlayer()) return;
        GameManager.DeclareWar(PlayerCountry, leader.Country);
        Show(lines != null ? lines.WarDeclarationToThisLine : "...", true);
    }

    /// <summary>
    /// UI button: the player offers peace; the leader accepts at its chance.
    /// </summary>
    public void ProposePeaceButton()
    {
        if (!IsAtWarWithPlayer()) return;
        if (Leader.MakeProbabilityWeightedDecision(peaceAcceptanceChance))
        {
            GameManager.MakePeace(PlayerCountry, leader.Country);
            Show(lines != null ? lines.PeaceAcceptedLine : "...", true);
        }
        else
        {
            Show(lines != null ? lines.PeaceRejectedLine : "...", true);
        }
    }

    /// <summary>
    /// The leader declared war on the player (or the player on it): the art changes to war.
    /// </summary>
    public void ShowWar()
    {
        if (animator != null) animator.SetTrigger("ForceWar");
    }
}
