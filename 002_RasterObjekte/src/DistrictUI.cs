using System.Collections.Generic;
using TMPro;
using UnityEngine;

/// <summary>
/// The region panel: the district's name, its bonus, one production item per building type and the
/// district's character slots (governor, searcher, hospital).
/// </summary>
public class DistrictUI : MonoBehaviour
{
    [SerializeField] private TMP_Text districtNameText;
    [SerializeField] private TMP_Text regionBonusText;
    [SerializeField] private DistrictProductionItem productionItemPrefab;
    [SerializeField] private Transform productionItemsParent;
    [SerializeField] private List<AssignCharacterRegionUI> assignmentSlots = new List<AssignCharacterRegionUI>();

    private readonly List<DistrictProductionItem> productionItems = new List<DistrictProductionItem>();
    private District district;

    public District District => district;

    public void Open(District district)
    {
        this.district = district;
        gameObject.SetActive(true);
        Refresh();
        foreach (AssignCharacterRegionUI slot in assignmentSlots) slot.Open(district);
    }

    public void Close()
    {
        district = null;
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Redraws the panel only while it shows a district, e.g. after something was built there.
    /// </summary>
    public void UpdateIfNeeded()
    {
        if (district != null && gameObject.activeSelf)
            Refresh();
    }

    private void Refresh()
    {
        DistrictInfo region = district.districtInfo;
        districtNameText.text = region.DistrictName;
        regionBonusText.text = region.RegionBonusInfo.GetRegionBonusLocalizedName + "\n" + region.RegionBonusInfo.GetHintText(region);

        for (int i = 0; i < productionItems.Count; i++)
        {
            if (productionItems[i] != null) Destroy(productionItems[i].gameObject);
        }
        productionItems.Clear();

        // Only the holder whose turn it is may build; everyone else sees what stands there.
        bool canBuild = region.holder != null && region.holder == GameManager.Instance.gameSession.GetCurrentCountry;
        foreach (BuildingInfo buildingInfo in ResourcesManager.Instance.BuildingsInfos)
        {
            Building placedBuilding = region.CheckForBuildingAndReturn(buildingInfo.buildingType);
            if (!canBuild && placedBuilding == null)
                continue;

            DistrictProductionItem item = Instantiate(productionItemPrefab, productionItemsParent);
            item.Initialize(buildingInfo.buildingType, region, canBuild, placedBuilding);
            productionItems.Add(item);
        }
    }
}
