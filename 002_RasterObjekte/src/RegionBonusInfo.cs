/*
 * Describes a region bonus as lists of resource changes written into the region holder's resources
 * at set moments. These are every turn (passive changes, plus extra changes while a bonus
 * production building stands), once on activation, and once for the building, including limit
 * changes. Deactivate reverses the activation and building amounts by applying them with a
 * multiplier of -1, then applies a separate additional list. The same lists also feed the per-turn
 * income query and the hint text. Every apply path indexes region.holder.Resources, so the region
 * must have a holder.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Localization;

[CreateAssetMenu(fileName = "RegionBonus", menuName = "Region Bonus", order = 51)]
public class RegionBonusInfo : ScriptableObject
{
    [SerializeField] enum_string_image<E_RegionBonus> mainInfo;

    [SerializeField] List<enum_quantity<E_Resource>> resoursesChangesEveryMoveOnPassive;
    [SerializeField] List<enum_quantity<E_Resource>> resoursesChangesEveryMoveWithBuiltBuilding;
    [SerializeField] List<enum_quantity<E_Resource>> resoursesChangesOnBuildingActivation;
    [SerializeField] List<enum_quantity<E_Resource>> resourseLimitsChangesOnBuildingActivation;
    [SerializeField] List<enum_quantity<E_Resource>> resoursesChangesOnRegionActivation;
    [SerializeField] List<enum_quantity<E_Resource>> resoursesChangesOnRegionDeactivation_Additional;

    [SerializeField] bool allowBuildingOfBonusProduction = true;

    [SerializeField] LocalizedString overridedDescriprion;
    [SerializeField] LocalizedString additionalDescription;

    public E_RegionBonus GetRegionBonusType { get => mainInfo.enumVariable; }
    public Sprite GetRegionBonusSprite { get => mainInfo.sprite; }
    public string GetRegionBonusLocalizedName { get => mainInfo.LocalizedString; }
    /// <summary>
    /// A victory-point region counts as active whenever it has a holder. Any other region needs a
    /// bonus production building.
    /// </summary>
    public bool CheckActiveState(DistrictInfo region)
    {
        if (region.RegionBonus == E_RegionBonus.VictoryPoints && region.holder != null)
            return true;

        return CheckBonusProductionBuilding(region);
    }

    public bool CheckBonusProductionBuilding(DistrictInfo region)
    {
        return region.CheckForBuilding(E_Building.BonusProduction);
    }

    /// <summary>
    /// Passive changes always apply. Building changes are added only if the building exists at the
    /// time of the call.
    /// </summary>
    public void GetEveryTurnBonus(DistrictInfo region)
    {
        IterateAndApply(resoursesChangesEveryMoveOnPassive, region);
        if (CheckBonusProductionBuilding(region))
            IterateAndApply(resoursesChangesEveryMoveWithBuiltBuilding, region);
    }

    public void ApplyBuiltBuildingOneTimeBonus(DistrictInfo region)
    {
        ApplyBuiltBuildingOneTimeBonus(region, 1);
    } 
    /// <summary>
    /// Does nothing without a bonus production building. A value of m = -1 subtracts both the
    /// resource amounts and the limit amounts.
    /// </summary>
    void ApplyBuiltBuildingOneTimeBonus(DistrictInfo region, int m = 1)
    {
        if (CheckBonusProductionBuilding(region))
        {
            IterateAndApply(resoursesChangesOnBuildingActivation, region,m);
            IterateAndApplyOnLimits(resourseLimitsChangesOnBuildingActivation, region,m);
        }
    }

    public void Activate(DistrictInfo region)
    {
        IterateAndApply(resoursesChangesOnRegionActivation, region);
        ApplyBuiltBuildingOneTimeBonus(region);
    }

    /// <summary>
    /// Example: an activation list of [Gold +5] becomes -5 here. The building bonus is reversed
    /// only if the building still stands at this call. The additional list is then applied as
    /// written, not reversed.
    /// </summary>
    public void Deactivate(DistrictInfo region)
    {
        IterateAndApply(resoursesChangesOnRegionActivation, region, -1);
        ApplyBuiltBuildingOneTimeBonus(region, -1);
        IterateAndApply(resoursesChangesOnRegionDeactivation_Additional,region);
    }

    /// <summary>
    /// Adds multiplier times quantity to each listed resource. For example, a quantity of 3 with a
    /// multiplier of -1 takes away 3. Entries naming the same resource add up.
    /// </summary>
    public static void IterateAndApply(List<enum_quantity<E_Resource>> listToIterateOn, DistrictInfo region, int multiplyer = 1)
    {
        for (int i = 0; i < listToIterateOn.Count; i++)
        {
            region.holder.Resources[listToIterateOn[i].resourceToChange] += multiplyer * listToIterateOn[i].changesQuantity;
        }
    }

    /// <summary>
    /// Same as IterateAndApply, but changes each resource's Limit instead of its amount.
    /// </summary>
    public static void IterateAndApplyOnLimits(List<enum_quantity<E_Resource>> listToIterateOn, DistrictInfo region, int multiplyer = 1)
    {
        for (int i = 0; i < listToIterateOn.Count; i++)
        {
            region.holder.Resources[listToIterateOn[i].resourceToChange].Limit += multiplyer * listToIterateOn[i].changesQuantity;
        }
    }

    /// <summary>
    /// Sums only the per-turn lists, not the one-time ones. Example: passive [Gold +2, Gold +1] and
    /// building [Gold +3], with the building present, gives 6; without the building it gives 3.
    /// </summary>
    public int GetIncomePerTurns(E_Resource resourceIncomeToCheck, DistrictInfo region)
    {
        int val = 0;

        for (int i = 0; i < resoursesChangesEveryMoveOnPassive.Count; i++)
        {
            if (resoursesChangesEveryMoveOnPassive[i].resourceToChange == resourceIncomeToCheck)
            {
                val += resoursesChangesEveryMoveOnPassive[i].changesQuantity;
            }
        }

        if (CheckBonusProductionBuilding(region))
        {
            for (int i = 0; i < resoursesChangesEveryMoveWithBuiltBuilding.Count; i++)
            {
                if (resoursesChangesEveryMoveWithBuiltBuilding[i].resourceToChange == resourceIncomeToCheck)
                {
                    val += resoursesChangesEveryMoveWithBuiltBuilding[i].changesQuantity;
                }
            }
        }
        return val;
    }

    /// <summary>
    /// A non-empty overriding description replaces all generated text, and the additional
    /// description is appended after a newline. Otherwise a line is generated for each list entry.
    /// The building-related lines appear only when bonus production may be built, and the region is
    /// used only to pick the active or inactive header.
    /// </summary>
    public string GetHintText(DistrictInfo region)
    {
        if (!this.overridedDescriprion.IsEmpty)
        {
            string s = this.overridedDescriprion.GetLocalizedString();

            if (!this.additionalDescription.IsEmpty)
                return s + "\n" + this.additionalDescription.GetLocalizedString();

            return s;
        }

        ResourcesManager resourcesManager = ResourcesManager.Instance;
        string text = "";

        text += GetIncomeText(resoursesChangesOnRegionActivation, " " + resourcesManager.GetLocilizedString("UI", "for taking over the Region") + ";");
        text += GetIncomeText(resoursesChangesEveryMoveOnPassive, " " + resourcesManager.GetLocilizedString("UI", "each turn for ownership") + ";");

        if (allowBuildingOfBonusProduction)
        {
            text += GetAutoActivationText(region);
            text += GetIncomeText(resoursesChangesEveryMoveWithBuiltBuilding, " " + resourcesManager.GetLocilizedString("UI","each turn") + ";");
            // This list gets only a ";" suffix, so its lines carry no extra explanation.
            text += GetIncomeText(resoursesChangesOnBuildingActivation, ";");
            text += GetIncomeText(resourseLimitsChangesOnBuildingActivation, " " + resourcesManager.GetLocilizedString("UI", "limit increase") + ";");
        }

        if (!this.additionalDescription.IsEmpty)
        {
            text += '\n' + this.additionalDescription.GetLocalizedString();
        }

        return text;
    }

    /// <summary>
    /// Picks the header from whether the bonus production building currently exists, matching the
    /// condition used for the building bonuses.
    /// </summary>
    string GetAutoActivationText(DistrictInfo region)
    {
        if (CheckBonusProductionBuilding(region))
        return ResourcesManager.Instance.GetLocilizedString("UI", "Bonus is Active") + ":\n";
        else        
        return ResourcesManager.Instance.GetLocilizedString("UI", "Place Region Bonus Production to receive") + ":\n";
    }

    /// <summary>
    /// Builds one line per entry. Positive quantities get an explicit "+", negative ones show their
    /// own minus sign, and zero gets no sign. Example: 3 and " each turn;" produce "+3
    /// &lt;localized resource name&gt; each turn;" followed by a newline. An empty list gives "".
    /// </summary>
    public static string GetIncomeText(List<enum_quantity<E_Resource>> listToIterate, string forWhat = "")
    {
        string text = "";

        for (int i = 0; i < listToIterate.Count; i++)
        {
            if (listToIterate[i].changesQuantity > 0)
            {
                text += "+";
            }

            text += listToIterate[i].changesQuantity + " " + ResourcesManager.Instance.GetResourceInfo(listToIterate[i].resourceToChange).LocalizedString + forWhat + "\n";
        }

        return listToIterate.Count > 0 ? text : "";
    }
}
