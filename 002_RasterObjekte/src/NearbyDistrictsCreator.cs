using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Editor helper on the map: click one district, then another, to link them as neighbours; doing
/// the same on a linked pair unlinks them. Clicking the selected district again drops the
/// selection.
/// </summary>
public class NearbyDistrictsCreator : MonoBehaviour
{
    private District selectedDistrict;

    public void DistrictAction(District district)
    {
        if (district == null)
            return;

        if (selectedDistrict == null)
        {
            selectedDistrict = district;
            Debug.Log("Selected district " + district.name + ".");
            return;
        }

        if (selectedDistrict == district)
        {
            selectedDistrict = null;
            return;
        }

        if (selectedDistrict.nearbyDistricts == null) selectedDistrict.nearbyDistricts = new List<District>();
        if (district.nearbyDistricts == null) district.nearbyDistricts = new List<District>();

        // The link is kept on both sides, so the search from either district finds the other.
        if (selectedDistrict.nearbyDistricts.Contains(district))
        {
            selectedDistrict.nearbyDistricts.Remove(district);
            district.nearbyDistricts.Remove(selectedDistrict);
            Debug.Log("Unlinked " + selectedDistrict.name + " and " + district.name + ".");
        }
        else
        {
            selectedDistrict.nearbyDistricts.Add(district);
            district.nearbyDistricts.Add(selectedDistrict);
            Debug.Log("Linked " + selectedDistrict.name + " and " + district.name + ".");
        }
        selectedDistrict = null;
    }
}
