/*
 * Awards a hero unit to the first country, in session order, that meets every listed need. For
 * each country, TryOccur checks four groups of needs in turn: resources, units by definition id,
 * regions by bonus, and regions by bonus that also have the BonusProduction building. It stops
 * checking that country at the first unmet need. Occur then records a report, adds a new hero unit
 * to the army, opens the event window and turns on the army dot.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.Localization;

public class ResourseBasedHero_IngameEvent : IngameEvent
{
    [SerializeField] private GameObject eventUICardInErasScreen;
    [SerializeField]
    [GameIdPicker(typeof(UnitInfo))]
    private GameId heroInQuestion;
    [SerializeField] private LocalizedString joiningLine;
    [SerializeField] private List<enum_quantity<E_Resource>> neededResources;
    [SerializeField] private List<GameIdQuantity> neededUnits;
    [SerializeField] private List<enum_quantity<E_RegionBonus>> neededRegionBonuses;
    [SerializeField] private List<enum_quantity<E_RegionBonus>> neededActivatedRegionBonuses;

    private OccurredErasEventReport latestOccurrenceReport;

    public GameId HeroInQuestion => heroInQuestion;
    public LocalizedString JoiningLine => joiningLine;
    public OccurredErasEventReport LatestOccurrenceReport => latestOccurrenceReport;

    public override bool TryOccur()
    {
        // A one-time event that has already happened is never rechecked.
        if (OneTimeEvent && CheckOccured()) return false;
        List<Country> allCountries = GameManager.Instance.gameSession.Countries;
        for (int i = 0; i < allCountries.Count; i++)
        {
            Debug.LogWarning("Событие " + gameObject.name + " проверяется для " + allCountries[i].CountryName + " - " + allCountries[i].Leader.LeaderName);
            bool allNeedToBeSattisfied = true;
            for (int j = 0; j < neededResources.Count; j++)
            {
                // Needs are minimums, so a country holding exactly the asked amount passes.
                if (allCountries[i].Resources[neededResources[j].resourceToChange] < neededResources[j].changesQuantity)
                {
                    allNeedToBeSattisfied = false;
                    break;
                }
            }
            if (allNeedToBeSattisfied)
            {
                List<Unit> countryUnits = allCountries[i].Army.Units;
                for (int j = 0; j < neededUnits.Count; j++)
                {
                    // Counts units whose definition matches; needing 2 of an id with 3 in the army
                    // passes, while having only 1 fails.
                    int unitFound = 0;
                    for (int k = 0; k < countryUnits.Count; k++)
                    {
                        if (countryUnits[k].DefinitionId == neededUnits[j].id)
                            unitFound++;
                    }
                    if (unitFound < neededUnits[j].quantity)
                    {
                        allNeedToBeSattisfied = false;
                        break;
                    }
                }
                if (allNeedToBeSattisfied)
                {
                    for (int j = 0; j < neededRegionBonuses.Count; j++)
                    {
                        int found = 0;
                        for (int k = 0; k < allCountries[i].Regions.Count; k++)
                        {
                            // Counts every region of the country that carries this bonus, whatever
                            // is built there.
                            if (allCountries[i].Regions[k].RegionBonus == neededRegionBonuses[j].resourceToChange)
                                found++;
                        }
                        if (found < neededRegionBonuses[j].changesQuantity)
                        {
                            allNeedToBeSattisfied = false;
                            break;
                        }
                    }
                    if (allNeedToBeSattisfied)
                    {
                        for (int j = 0; j < neededActivatedRegionBonuses.Count; j++)
                        {
                            int found = 0;
                            for (int k = 0; k < allCountries[i].Regions.Count; k++)
                            {
                                // Like the loop above, but a region counts only if it also has the
                                // BonusProduction building.
                                if (allCountries[i].Regions[k].RegionBonus == neededActivatedRegionBonuses[j].resourceToChange && allCountries[i].Regions[k].CheckForBuilding(E_Building.BonusProduction))
                                    found++;
                            }
                            if (found < neededActivatedRegionBonuses[j].changesQuantity)
                            {
                                allNeedToBeSattisfied = false;
                                break;
                            }
                        }
                        if (allNeedToBeSattisfied)
                        {
                            // The first country meeting everything gets the hero and the method
                            // returns, so at most one country benefits per check.
                            Occur(allCountries[i]);
                            return true;
                        }
                    }
                }
            }
        }
        return false;
    }
    public override void Occur(Country country)
    {
        Debug.LogWarning("Событие " + gameObject.name + " произошло.");
        OccurredErasEventReport occurredErasEventReport = new OccurredErasEventReport
        {
            eventId = EventId,
            turnOfOccurrence = GameManager.Instance.gameSession.CurrentMove,
            benefitedleader = country.Leader.LeaderType
        };
        latestOccurrenceReport = occurredErasEventReport;
        GameManager.Instance.gameSession.erasEventDatas.OccurredErasEventReports.Add(occurredErasEventReport);

        // The unit is built from the id picked in the inspector.
        country.Army.Units.Add(ResourcesManager.Instance.CreateUnit(heroInQuestion));

        CharacterResourceBasedEventUI eventUI = Instantiate(IngameEventsManager.Instance.characterEventPrefab).GetComponent<CharacterResourceBasedEventUI>();
        eventUI.transform.SetParent(IngameEventsManager.Instance.canvas.transform, false);
        // The properties return the fields, including the report just set above.
        eventUI.Open(new HeroEventReport(HeroInQuestion, LatestOccurrenceReport, JoiningLine));

        RedDotsManager.Instance.SetArmyDot(country.Leader, true);
    }
}
