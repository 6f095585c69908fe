using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Base of the HUD counters that show one value of the country they belong to: one resource
/// counter per resource of the country (the player's when none is set), refreshed with the
/// regions' income forecast whenever the game's main info changes.
/// </summary>
public class StatsContainer : MonoBehaviour
{
    [SerializeField] private ResStatContainer resStatPrefab;
    [SerializeField] private Transform resStatsParent;

    private readonly List<ResStatContainer> resStats = new List<ResStatContainer>();
    private Country owningCountry;

    public Country OwningCountry { get => owningCountry; set => owningCountry = value; }

    private void Start()
    {
        if (GameManager.Instance != null) GameManager.Instance.mainInfoChanged.AddListener(UpdateStats);
        UpdateStats();
    }

    public void UpdateStats()
    {
        Country country = owningCountry ?? GameManager.Instance?.gameSession?.GetSingleplayerPlayerCountry();
        if (country == null || resStatPrefab == null) return;
        if (resStats.Count == 0)
        {
            foreach (KeyValuePair<E_Resource, Resource> resource in country.Resources)
            {
                if (resource.Key == E_Resource.Nothing) continue;
                ResStatContainer stat = Instantiate(resStatPrefab, resStatsParent != null ? resStatsParent : transform);
                stat.Constructor(resource.Key, resource.Value, this);
                resStats.Add(stat);
            }
        }
        foreach (ResStatContainer stat in resStats)
        {
            stat.UpdateStat(country.Resources[stat.Resource], country.Regions.Sum(region => region.GetResourceIncomeValuePerTurns(stat.Resource)), null);
        }
    }
}
