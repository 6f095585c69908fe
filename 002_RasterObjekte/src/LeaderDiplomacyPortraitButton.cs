/*
 * Builds and maintains a row of leader portrait buttons, one per country, each opening its
 * leader's dialog UI. LeaderDialoguesContainer creates the buttons from a country list and
 * forwards refresh, victory-point and dead checks to each of them. Each button reads its country's
 * leader icon, color, name and victory points. The first click on any portrait runs the hint
 * killer once, since KillHint unhooks itself from every button.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class LeaderDialoguesContainer : MonoBehaviour
{
    [Header("References")]
    [SerializeField] private GameObject leaderButtonPrefab;
    [SerializeField] private LittleHintKiller littleHintKiller;


    [Header("Settings")]
    [SerializeField] private System.Collections.Generic.List<LeaderButtonStartInfo> leaderButtonsStartInfos;
    System.Collections.Generic.List<LeaderDiplomacyPortraitButton> leaderButtons = new();


    void Start()
    {
        // Any change to the player leader's name refreshes every portrait, not only the player's.
        GameManager.Instance.playerLeaderNameChanged.AddListener(RefreshName);
    }

    public void Create(System.Collections.Generic.List<Country> countries)
    {
        // Resetting the tracking list first means the loop below fills it from scratch for the new
        // country list.
        Clear();

        for (int i = 0; i < countries.Count; i++)
        {
            LeaderDiplomacyPortraitButton temp = GameObject.Instantiate(leaderButtonPrefab, this.gameObject.transform, false).GetComponent<LeaderDiplomacyPortraitButton>();
            leaderButtons.Add(temp);
            temp.Create(countries[i]);
            // Each button ends up with two click listeners: the leader's dialog, added in Create,
            // and KillHint, added here.
            temp.button.onClick.AddListener(KillHint);
        }
    }


    private void Clear()
    {
        leaderButtons.Clear();
        MainMenuManager.ClearPhysicalList<LeaderDiplomacyPortraitButton>(gameObject);
    }


    void RefreshName(string newPlayerName)
    {
        Refresh();
    }


    public void Refresh()
    {
        for (int i = 0; i < leaderButtons.Count; i++)
        {
            leaderButtons[i].Refresh();
        }
    }

    internal void UpdateVictoryPoints(GameSession gameSession)
    {
        for (int i = 0; i < leaderButtons.Count; i++)
        {
            leaderButtons[i].RefreshVictoryPoints();
        }
    }

    internal void CheckDead(GameSession gameSession)
    {
        for (int i = 0; i < leaderButtons.Count; i++)
        {
            leaderButtons[i].CheckDead();
        }
    }

    void KillHint()
    {
        for (int i = 0; i < leaderButtons.Count; i++)
        {
            // Removing the listener from every button makes the hint killer run only on the first
            // portrait click. Buttons built by a later Create call get the listener again.
            leaderButtons[i].button.onClick.RemoveListener(KillHint);
        }
        littleHintKiller.Run();
    }
}

public class LeaderDiplomacyPortraitButton : MonoBehaviour
{
    Country country;

    [Header("References")]
    [SerializeField] private Image leaderPortrait;
    [SerializeField] private Image glowImage;
    [SerializeField] private TMP_Text victoryPointsStat;
    [SerializeField] private TooltipTriggerSimpleString tooltipTriggerSimpleString;
    public Button button;

    // Start is called once before the first execution of Update after the MonoBehaviour is created
    void Start()
    {

    }

    public void Create(Country country)
    {
        this.country = country;
        // Create is called once per new button by the container, so each button gets this listener
        // a single time.
        button.onClick.AddListener(country.Leader.LeaderMB.OpenDialogUI);
        Refresh();
    }

    public void Refresh()
    {
        leaderPortrait.sprite = country.GetLeaderUnitInfo().Icon;
        glowImage.color = country.GetCountryColor();
        tooltipTriggerSimpleString.Initialize(null, country.Leader.LeaderName);
        RefreshVictoryPoints();
        CheckDead();
    }

    public void RefreshVictoryPoints()
    {
        victoryPointsStat.text = country.Resources[E_Resource.VictoryPoints].ToString();
    }

    public void CheckDead()
    {
        // A country with no districts counts as dead and its button is disabled. Nothing here
        // re-enables it, so the button stays disabled until it is recreated.
        if (country.DistrictsIds.Count == 0)
        {
            button.interactable = false;
        }
    }
}
