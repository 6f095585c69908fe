/*
 * Places a hero in one randomly chosen neutral region and gives that hero to whichever country
 * later holds the region. On each check, TryOccur loads or creates this event's state in the
 * session's additional event states. The state keeps a region with no holder that no other such
 * event has claimed and that passes the tag filters. While the region is neutral, a map marker may
 * show the hero there, depending on the preview mode. Once a country holds the region, Occur
 * creates the unit, records a report, adds the hero to that army, removes the marker and opens the
 * event window.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;
using UnityEngine.Localization;
using Random = UnityEngine.Random;

public class RandomRegionHeroEvent : IngameEvent
{
    /// <summary>
    /// GetStablePreviewPosition shifts the region's world position as though the region's local y
    /// were this value, so markers line up across regions whose local y differs.
    /// </summary>
    private const float DefaultRegionLocalY = 0.004065037f;

    [SerializeField] private UnitInfo heroInQuestion;
    [SerializeField] private LocalizedString joiningLine;
    [SerializeField]
    [GameIdPicker(typeof(RegionTagSO))]
    private List<GameId> requiredRegionTagIds = new List<GameId>();
    [SerializeField]
    [GameIdPicker(typeof(RegionTagSO))]
    private List<GameId> excludedRegionTagIds = new List<GameId>();
    [SerializeField] private GameObject characterMapPrefab;
    [SerializeField] private RandomRegionHeroEventPreviewVisibility previewVisibilityMode;

    /// <summary>
    /// Set by Occur and read for the event window; the session's report list keeps its own
    /// reference.
    /// </summary>
    private OccurredErasEventReport latestOccurrenceReport;
    /// <summary>
    /// The marker currently on the map, or null; RefreshVisibleCharacter creates it when first
    /// needed and DeleteVisibleCharacterMarker clears it.
    /// </summary>
    private CharacterAssignmentFilter visibleCharacterMarker;

    public UnitInfo HeroInQuestion => heroInQuestion;
    public LocalizedString JoiningLine => joiningLine;
    public OccurredErasEventReport LatestOccurrenceReport => latestOccurrenceReport;

    public override bool TryOccur()
    {
        // A one-time event that has already happened also removes any marker still on the map.
        if (OneTimeEvent && CheckOccured())
        {
            DeleteVisibleCharacterMarker();
            return false;
        }

        RandomRegionHeroEventState state = GetOrCreateState();
        // A regionId below zero means no free region was found yet; the next check picks again.
        if (state == null || state.regionId < 0)
            return false;

        DistrictInfo region = GameManager.Instance.gameSession.FindDistrictById(state.regionId);
        // If the id can't be resolved or the region has no District, nothing is shown and the
        // check ends.
        if (region == null || region.districtFunc == null)
            return false;

        // The marker is refreshed before the holder check so it tracks a neutral region on every
        // check; a held region goes straight on to Occur, which removes it.
        RefreshVisibleCharacter(region.districtFunc);
        if (region.holder == null)
            return false;

        Occur(region.holder);
        return true;
    }

    private RandomRegionHeroEventState GetOrCreateState()
    {
        // States are matched by event id, so each event of this type keeps one entry and one
        // region.
        RandomRegionHeroEventState state = GameManager.Instance.gameSession.erasEventDatas.AdditionalErasEventStates
            .OfType<RandomRegionHeroEventState>()
            .FirstOrDefault(item => item.eventId == EventId);
        if (state != null)
        {
            // A state made while no region was free picks again, so the event can still happen.
            if (state.regionId < 0) state.regionId = FindRegion();
            return state;
        }

        state = new RandomRegionHeroEventState
        {
            eventId = EventId,
            regionId = FindRegion()
        };
        // Adding the state to the session list makes its region visible to FindRegion in other
        // events of this type.
        GameManager.Instance.gameSession.erasEventDatas.AdditionalErasEventStates.Add(state);
        return state;
    }

    private int FindRegion()
    {
        // Regions claimed by any event of this type are gathered here so no two such events pick
        // the same region.
        List<int> assignedRegionIds = GameManager.Instance.gameSession.erasEventDatas.AdditionalErasEventStates
            .OfType<RandomRegionHeroEventState>()
            .Where(item => item.regionId >= 0)
            .Select(item => item.regionId)
            .ToList();

        List<District> eligibleRegions = new List<District>();
        for (int i = 0; i < GameManager.districts.Count; i++)
        {
            District district = GameManager.districts[i];
            if (district.districtInfo.holder == null &&
                !assignedRegionIds.Contains(district.id) &&
                RegionMatchesTagRequirements(district.districtInfo))
            {
                eligibleRegions.Add(district);
            }
        }

        if (eligibleRegions.Count == 0)
        {
            Debug.LogWarning("Событие " + gameObject.name +
                " не нашло свободный нейтральный регион для появления героя.");
            // -1 means no region: TryOccur returns false, and GetOrCreateState picks again on the
            // next check.
            return -1;
        }

        // Random.Range with ints excludes the upper bound, so with 3 eligible regions the index is
        // 0, 1 or 2.
        return eligibleRegions[Random.Range(0, eligibleRegions.Count)].id;
    }

    /// <summary>
    /// Every valid required tag must be on the region and no valid excluded tag may be. Invalid ids
    /// in either list are ignored, and empty lists let every non-null region pass.
    /// </summary>
    public bool RegionMatchesTagRequirements(DistrictInfo region)
    {
        if (region == null)
            return false;

        for (int i = 0; i < requiredRegionTagIds.Count; i++)
        {
            GameId tagId = requiredRegionTagIds[i];
            if (tagId.IsValid && !region.HasTag(tagId))
                return false;
        }

        for (int i = 0; i < excludedRegionTagIds.Count; i++)
        {
            GameId tagId = excludedRegionTagIds[i];
            if (tagId.IsValid && region.HasTag(tagId))
                return false;
        }

        return true;
    }

    public override void Occur(Country country)
    {
        // Without a hero definition or a created unit, this logs and returns before any report is
        // written or any army changes.
        if (heroInQuestion == null)
        {
            Debug.LogError("Событие " + gameObject.name + " не может произойти: не указан герой.");
            return;
        }

        Unit hero = heroInQuestion.CreateUnitInstance();
        if (hero == null)
        {
            Debug.LogError("Событие " + gameObject.name + " не смогло создать героя " + heroInQuestion.name + ".");
            return;
        }

        Debug.LogWarning("Событие " + gameObject.name + " произошло.");
        OccurredErasEventReport report = new OccurredErasEventReport
        {
            eventId = EventId,
            turnOfOccurrence = GameManager.Instance.gameSession.CurrentMove,
            benefitedleader = country.Leader.LeaderType
        };
        // The field and the session list get the same report; the window below reads the field.
        latestOccurrenceReport = report;
        GameManager.Instance.gameSession.erasEventDatas.OccurredErasEventReports.Add(report);

        country.Army.Units.Add(hero);
        // The marker is removed only after the hero has joined the army.
        DeleteVisibleCharacterMarker();

        CharacterResourceBasedEventUI eventUI =
            Instantiate(IngameEventsManager.Instance.characterEventPrefab).GetComponent<CharacterResourceBasedEventUI>();
        eventUI.transform.SetParent(IngameEventsManager.Instance.canvas.transform, false);
        eventUI.Open(new HeroEventReport(heroInQuestion, latestOccurrenceReport, joiningLine));

        RedDotsManager.Instance.SetArmyDot(country.Leader, true);
    }

    private void RefreshVisibleCharacter(District region)
    {
        if (heroInQuestion == null)
            return;

        // When the preview is off, an existing marker is deleted rather than left at its old spot.
        if (!ShouldShowPreview(region))
        {
            DeleteVisibleCharacterMarker();
            return;
        }

        if (visibleCharacterMarker == null)
        {
            // A prefab set on this event takes precedence over the shared one from
            // ResourcesManager.
            GameObject markerPrefab = characterMapPrefab != null
                ? characterMapPrefab
                : ResourcesManager.Instance.CharacterAssignmentMapPrefab;
            if (markerPrefab == null)
            {
                Debug.LogWarning("Событие " + gameObject.name +
                    " не может показать героя на карте: не указан префаб.");
                return;
            }

            GameObject markerObject = Instantiate(markerPrefab);
            visibleCharacterMarker = markerObject.GetComponent<CharacterAssignmentFilter>();
            if (visibleCharacterMarker == null)
            {
                Debug.LogWarning("Событие " + gameObject.name +
                    " не может показать героя на карте: в префабе нет CharacterAssignmentFilter.");
                // An instance without the component is destroyed so it doesn't stay in the scene;
                // the next refresh tries again.
                Destroy(markerObject);
                return;
            }
        }

        // Position and hero are set on every refresh, including for a marker that already exists.
        visibleCharacterMarker.transform.position = GetStablePreviewPosition(region);
        visibleCharacterMarker.Show(heroInQuestion);
    }

    private bool ShouldShowPreview(District region)
    {
        switch (previewVisibilityMode)
        {
            case RandomRegionHeroEventPreviewVisibility.AlwaysShow:
                return true;
            case RandomRegionHeroEventPreviewVisibility.NeverShow:
                return false;
            // Any mode other than AlwaysShow and NeverShow shows the hero only when some country
            // is near.
            default:
                return ShouldCharacterBeVisible(region);
        }
    }

    private bool ShouldCharacterBeVisible(District region)
    {
        // The hero is visible once any session country is near the region according to
        // CheckForBeingNearCountry; with no countries, it stays hidden.
        for (int i = 0; i < GameManager.Instance.gameSession.Countries.Count; i++)
        {
            if (region.CheckForBeingNearCountry(GameManager.Instance.gameSession.Countries[i]))
                return true;
        }
        return false;
    }

    private Vector3 GetStablePreviewPosition(District region)
    {
        Vector3 position = region.Position;
        position.y += DefaultRegionLocalY - region.transform.localPosition.y;
        return position;
    }

    private void DeleteVisibleCharacterMarker()
    {
        if (visibleCharacterMarker == null)
            return;

        visibleCharacterMarker.Delete();
        // Clearing the field lets the next refresh create a new marker.
        visibleCharacterMarker = null;
    }
}
