/*
 * Places buildings in a district and applies their resource effects, looking up each effect list
 * from ResourcesManager by the building's enum type on every call. Build charges the cost, handles
 * the central-region bonus, activates the building and refreshes stats. Activate and Deactivate
 * apply the same activation lists with factors 1 and -1, so a deactivation undoes an activation
 * before adding its own extra changes. Maintenance applies the per-turn list, and
 * GetIncomePerTurns reads that list without applying it.
 */
using System.Collections.Generic;
using UnityEngine;

public class Building
{
    public E_Building buildingType;

    /// <summary>
    /// Affordability is not checked here, so callers run CheckBuildingResourseAvalability first.
    /// The building joins the district list before its cost and activation effects are applied.
    /// </summary>
    public static void Build(E_Building buildingType, DistrictInfo region)
    {
        var buildingInfo = ResourcesManager.Instance.GetBuildingInfo(buildingType);
        Building newBuilding = new() { buildingType = buildingType };
        region.Buildings.Add(newBuilding);

        RegionBonusInfo.IterateAndApply(buildingInfo.buildingCost, region, 1);

        //building specific case
        if (buildingType == E_Building.CentralRegion)
        {
            Debug.LogWarning("proverit'");
            // The district bonus's one-time effect is applied before the building's own activation
            // effects.
            ResourcesManager.Instance.GetRegionBonusInfo(region.RegionBonus).ApplyBuiltBuildingOneTimeBonus(region);
        }
        //~building specific case

        newBuilding.Activate(region);

        GameManager.Instance.UpdateStats();
    }

    /// <param name="buildingCostsToCheck">Represents a building type what should be built</param>
    /// <param name="countrysResToCheck">info about player res, what's already been built in country</param>
    public static bool CheckBuildingResourseAvalability(E_Building buildingCostsToCheck, Country countrysResToCheck)
    {
        var buildingInfo = ResourcesManager.Instance.GetBuildingInfo(buildingCostsToCheck);

        for (int i = 0; i < buildingInfo.buildingCost.Count; i++)
        {
            // Costs are signed changes, so an entry is affordable while stock plus change stays at
            // or above zero. Stock 5 with change -8 gives -3 and fails; stock 8 gives 0 and
            // passes. Stock is read from the country's totals, although Build charges the
            // district.
            if (countrysResToCheck.Resources[buildingInfo.buildingCost[i].resourceToChange] + buildingInfo.buildingCost[i].changesQuantity < 0)
            {
                return false;
            }
        }

        return true;
    }


    public void Activate(DistrictInfo region)
    {
        var buildingInfo = ResourcesManager.Instance.GetBuildingInfo(buildingType);

        RegionBonusInfo.IterateAndApply(buildingInfo.resoursesChangesOnActivation, region, 1);
        RegionBonusInfo.IterateAndApplyOnLimits(buildingInfo.resourseLimitsChangesOnActivation, region, 1);
    }

    /// <summary>
    /// Effects when building is disabled
    /// </summary>
    public void Deactivate(DistrictInfo region)
    {
        var buildingInfo = ResourcesManager.Instance.GetBuildingInfo(buildingType);

        RegionBonusInfo.IterateAndApply(buildingInfo.resoursesChangesOnActivation, region, -1);
        RegionBonusInfo.IterateAndApplyOnLimits(buildingInfo.resourseLimitsChangesOnActivation, region, -1);
        // This runs after the reversal, so the extra deactivation changes land on top of an undone
        // activation.
        RegionBonusInfo.IterateAndApply(buildingInfo.resoursesChangesOnDeactivation_Additional, region, 1);

        if (buildingInfo.destroyOnLoosingRegion)
        {
            // Later passes over region.Buildings no longer see this building.
            region.Buildings.Remove(this);
        }
    }

    public void Maintenance(DistrictInfo region)
    {
        var buildingInfo = ResourcesManager.Instance.GetBuildingInfo(buildingType);

        RegionBonusInfo.IterateAndApply(buildingInfo.resoursesChangesEveryTurn, region, 1);
    }

    public int GetIncomePerTurns(E_Resource resourceIncomeToCheck)
    {
        var buildingInfo = ResourcesManager.Instance.GetBuildingInfo(buildingType);
        int totalIncome = 0;

        for (int i = 0; i < buildingInfo.resoursesChangesEveryTurn.Count; i++)
        {
            if (buildingInfo.resoursesChangesEveryTurn[i].resourceToChange == resourceIncomeToCheck)
            {
                // Every matching entry is summed, so Gold +3 and Gold -1 give 2, and a resource
                // with no entries gives 0.
                totalIncome += buildingInfo.resoursesChangesEveryTurn[i].changesQuantity;
            }
        }

        return totalIncome;
    }
}
