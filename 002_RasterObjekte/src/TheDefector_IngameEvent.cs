/*
 * Moves the accomplice general from the war tribe to a country at peace with it, as a new defector
 * unit. TryOccur finds the tribe and needs it to have districts and the general still in its army.
 * It then splits the tribe's relationships into peace and war. With exactly two wars and at least
 * one peace, it records a report, removes the general, adds a defector unit to the first peaceful
 * country and opens the event window. Occur is empty, so only TryOccur makes the event happen.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Localization;

public class TheDefector_IngameEvent : IngameEvent
{
    [SerializeField] private GameObject eventUICardInErasScreen;
    [SerializeField] private LocalizedString joiningLine;

    private OccurredErasEventReport latestOccurrenceReport;

    public OccurredErasEventReport LatestOccurrenceReport { get => latestOccurrenceReport; set => latestOccurrenceReport = value; }
    public LocalizedString JoiningLine { get => joiningLine; set => joiningLine = value; }

    public override void Occur(Country country)
    { }

    public override bool TryOccur()
    {
        if (OneTimeEvent && CheckOccured()) return false;
        List<Country> allCountries = GameManager.Instance.gameSession.Countries;
        Country empireOfComplicity = null;
        for (int i = 0; i < allCountries.Count; i++)
        {
            // Only the first country of this type is used.
            if (allCountries[i].CountryType == E_Country.TheWarTribe)
            {
                empireOfComplicity = allCountries[i];
                break;
            }
        }

        // A tribe with no districts is treated as out of play.
        if (empireOfComplicity == null || empireOfComplicity.DistrictsIds.Count == 0) return false;
        // The general is looked up again below, for removal.
        if (empireOfComplicity.Army.FindSpecificCharacter(CoreUnitIds.AccompliceGeneral) == null)
        {
            Debug.LogWarning("Пособник погиб и не может дезертировать");
            return false;
        }
        // A copy of the relationship list is filtered, so after RemoveAll it holds only wars and
        // the session's own data stays whole.
        List<Relationship> empireRelationships = new List<Relationship>(GameManager.Instance.gameSession.FindCountryRelationships((int)E_Country.TheWarTribe));
        List<Relationship> countriesAtPeace = new List<Relationship>();
        for (int i = 0; i < empireRelationships.Count; i++)
        {
            if (!empireRelationships[i].AtWar) countriesAtPeace.Add(empireRelationships[i]);
        }
        empireRelationships.RemoveAll(item => !item.AtWar);

        // Fires only when the tribe is at war with exactly two countries and at peace with at least
        // one; the receiving country is the first peaceful one, whichever side of the relationship the tribe is on.
        if (empireRelationships.Count == 2 && countriesAtPeace.Count > 0)
        {
            Country ownerCountry;
            // Relationship ids index straight into Countries, so each country must sit at the
            // index equal to its id.
            if (countriesAtPeace[0].FirstCountryId == (int)E_Country.TheWarTribe) ownerCountry = GameManager.Instance.gameSession.Countries[countriesAtPeace[0].SecondCountryId];
            else ownerCountry = GameManager.Instance.gameSession.Countries[countriesAtPeace[0].FirstCountryId];

            Debug.LogWarning("Событие " + gameObject.name + " произошло.");
            OccurredErasEventReport occurredErasEventReport = new OccurredErasEventReport
            {
                eventId = EventId,
                turnOfOccurrence = GameManager.Instance.gameSession.CurrentMove,
                benefitedleader = ownerCountry.Leader.LeaderType
            };
            LatestOccurrenceReport = occurredErasEventReport;
            GameManager.Instance.gameSession.erasEventDatas.OccurredErasEventReports.Add(occurredErasEventReport);

            Unit chiefStrategist = empireOfComplicity.Army.FindSpecificCharacter(CoreUnitIds.AccompliceGeneral);
            // Remove takes out the found instance, and the country at peace gets a freshly created
            // unit, not the same object.
            empireOfComplicity.Army.Units.Remove(chiefStrategist);
            ownerCountry.Army.Units.Add(ResourcesManager.Instance.CreateUnit(CoreUnitIds.AccompliceDefector));

            CharacterResourceBasedEventUI eventUI = Instantiate(IngameEventsManager.Instance.characterEventPrefab).GetComponent<CharacterResourceBasedEventUI>();
            eventUI.transform.SetParent(IngameEventsManager.Instance.canvas.transform, false);
            eventUI.Open(new HeroEventReport(CoreUnitIds.AccompliceDefector, LatestOccurrenceReport, JoiningLine));

            // Turns on the army dot for the receiving leader, not for the tribe.
            RedDotsManager.Instance.SetArmyDot(ownerCountry.Leader, true);
            return true;
        }

        return false;
    }
}
