/*
 * Replaces the Unified Kingdom's teen leader with an adult TheUniter once the turn count reaches a
 * set threshold. TryOccur checks the leader type and the turn. Occur builds the new leader on the
 * same LeaderMonoBehaviour with a copy of the sacred districts, puts the young adult character in
 * the first army slot, opens the window, refreshes the views and saves.
 */
using UnityEngine;

public class TheUniterGrowsUp_IngameEvent : IngameEvent
{
    [SerializeField] private int turnsBeforeGrowth = 10;
    [SerializeField] private StandartWindow eventWindowPrefab;

    public override bool TryOccur()
    {
        if (OneTimeEvent && CheckOccured())
            return false;

        Country country = GameManager.Instance.gameSession.GetCountry(E_Country.TheUnifiedKingdom);
        if (country == null || !(country.Leader is TheUniterTeen))
            return false;

        // With the default 10, the event can fire from turn 10 onward; turns 0 to 9 return false.
        if (GameManager.Instance.gameSession.CurrentMove < turnsBeforeGrowth)
            return false;

        Occur(country);
        return true;
    }

    public override void Occur(Country country)
    {
        // The leader is checked again, so a direct call with a null country or another leader logs
        // and changes nothing.
        if (!(country?.Leader is TheUniterTeen teenLeader))
        {
            Debug.LogWarning("Событие " + gameObject.name + " не может произойти: The Unified Kingdom не управляется Teen Uniter.");
            return;
        }

        Debug.LogWarning("Событие " + gameObject.name + " произошло.");
        OccurredErasEventReport report = new OccurredErasEventReport
        {
            eventId = EventId,
            turnOfOccurrence = GameManager.Instance.gameSession.CurrentMove,
            benefitedleader = country.Leader.LeaderType
        };
        GameManager.Instance.gameSession.erasEventDatas.OccurredErasEventReports.Add(report);

        LeaderMonoBehaviour leaderMonoBehaviour = country.Leader.LeaderMB;
        // A copy keeps the new leader from sharing the old list; a null list becomes an empty one.
        System.Collections.Generic.List<int> sacredDistricts =
            teenLeader.SacredDistricts == null
                ? new System.Collections.Generic.List<int>()
                : new System.Collections.Generic.List<int>(teenLeader.SacredDistricts);

        TheUniter youngAdult = new TheUniter(leaderMonoBehaviour);
        youngAdult.Country = country;
        youngAdult.SacredDistricts = sacredDistricts;
        youngAdult.LeaderMB = leaderMonoBehaviour;

        country.Leader = youngAdult;
        // If the manager returns null, the existing behaviour is pointed at the new leader
        // directly.
        if (GameManager.Instance.ReplaceUniterWithYoungAdultLeaderMonoBehaviour(country) == null)
            leaderMonoBehaviour.leader = youngAdult;

        Unit youngAdultArmyCharacter = ResourcesManager.Instance.CreateUnit(CoreUnitIds.UniterYoungAdult);
        // On failure, the leader is already swapped and the report written, but the army, window,
        // refresh and save steps are skipped.
        if (youngAdultArmyCharacter == null)
        {
            Debug.LogError("Событие " + gameObject.name + " не смогло создать юнита TheUniterYA.");
            return;
        }

        // The unit at index 0 is overwritten; an empty army gets the unit added instead.
        if (country.Army.Units.Count == 0)
            country.Army.Units.Add(youngAdultArmyCharacter);
        else
            country.Army.Units[0] = youngAdultArmyCharacter;

        OpenEventWindow();
        GameManager.Instance.RefreshLeaderDialogueButtons();
        TheArmyUI.armyChanged?.Invoke();
        GameManager.Instance.mainInfoChanged?.Invoke();
        // The save comes last, after the leader, army and UI have all changed.
        GameManager.Instance.Save();
    }

    private void OpenEventWindow()
    {
        if (eventWindowPrefab == null)
        {
            Debug.LogWarning("Событие " + gameObject.name +
                ": окно события взросления The Uniter пока не назначено.");
            return;
        }

        Instantiate(eventWindowPrefab).Open();
    }
}
