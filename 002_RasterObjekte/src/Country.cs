using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;

/// <summary>
/// One of the countries of a session: its leader, army, resources, items and districts. Its
/// CountryId is its index in GameSession.Countries and equals (int)CountryType.
/// </summary>
public class Country : IInventoryOwner
{
    public int CountryId;
    public E_Country CountryType;
    public string CountryName;

    public Army Army = new Army();
    public ResourcesDictinary Resources = new ResourcesDictinary(true);
    public List<int> DistrictsIds = new List<int>();
    public EasyRandomEventData easyRandomEventData = new EasyRandomEventData();

    private Leader leader;
    private Inventory inventory = new Inventory();

    public Country() { }

    public Country(E_Country countryType, string countryName, Leader leader)
    {
        CountryId = (int)countryType;
        CountryType = countryType;
        CountryName = countryName;
        Leader = leader;
    }

    /// <summary>
    /// Setting the leader also points the leader back at this country.
    /// </summary>
    public Leader Leader
    {
        get => leader;
        set
        {
            leader = value;
            if (leader != null) leader.Country = this;
        }
    }

    public Inventory Inventory { get => inventory ??= new Inventory(); set => inventory = value ?? new Inventory(); }

    /// <summary>
    /// The session's DistrictInfo of every district this country holds.
    /// </summary>
    [JsonIgnore]
    public List<DistrictInfo> Regions
    {
        get
        {
            List<DistrictInfo> regions = new List<DistrictInfo>();
            GameSession session = GameManager.Instance != null ? GameManager.Instance.gameSession : null;
            if (session == null) return regions;
            foreach (int id in DistrictsIds)
            {
                DistrictInfo region = session.FindDistrictById(id);
                if (region != null) regions.Add(region);
            }
            return regions;
        }
    }

    public Color GetCountryColor()
    {
        switch (CountryType)
        {
            case E_Country.TheUnifiedKingdom: return new Color(0.25f, 0.45f, 0.9f, 1f);
            case E_Country.TheWarTribe: return new Color(0.85f, 0.2f, 0.15f, 1f);
            case E_Country.Expedition: return new Color(0.95f, 0.75f, 0.2f, 1f);
            case E_Country.ShadowLands: return new Color(0.55f, 0.25f, 0.7f, 1f);
            default: return new Color(0.6f, 0.6f, 0.6f, 1f);
        }
    }

    public UnitInfo GetLeaderUnitInfo()
    {
        return ResourcesManager.Instance.GetUnitInfo(Leader.LeaderUnitType);
    }

    /// <summary>
    /// Takes the district over: its buildings and bonus start working for this country.
    /// </summary>
    public void AddNewDistrict(District district)
    {
        if (!DistrictsIds.Contains(district.id))
        {
            DistrictsIds.Add(district.id);
        }
        district.districtInfo.AddRegion(this);
    }

    /// <summary>
    /// Gives the district up; the district is left without a holder.
    /// </summary>
    public void RemoveDistrict(District district)
    {
        if (!DistrictsIds.Remove(district.id)) return;
        if (district.districtInfo.holder == this)
        {
            district.districtInfo.LooseRegion();
        }
    }
}
