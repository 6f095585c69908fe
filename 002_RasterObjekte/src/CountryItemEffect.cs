/*
 * Describes how an item changes a country's resources. Each change is an entry in a list of
 * resource and amount pairs, and each list is tied to one moment: every turn, activation, spend or
 * destroy. All actions go through ApplyResourceChanges, which adds either to a resource's quantity
 * or to its limit. The exception is the spend quantities, which go through
 * ApplyResourceQuantityChangesIgnoringLimits. Deactivate replays the activation list with a
 * multiplier of -1, so a matching Activate/Deactivate pair cancels out. A null country or a null
 * list makes any of these calls do nothing.
 */
using System;
using System.Collections.Generic;
using System.Text;

[Serializable]
public class CountryItemEffect
{
    public List<enum_quantity<E_Resource>> resourceChangesEveryTurn;
    public List<enum_quantity<E_Resource>> resourceLimitChangesOnActivation;
    public List<enum_quantity<E_Resource>> resourceQuantityChangesOnSpend;
    public List<enum_quantity<E_Resource>> resourceLimitChangesOnSpend;
    public List<enum_quantity<E_Resource>> resourceLimitChangesOnDestroy;

    public void ApplyTurnBonus(Country country)
    {
        // Per-turn changes go to the resource quantity, not its limit.
        ApplyResourceChanges(country, resourceChangesEveryTurn, false);
    }

    public void Spend(Country country)
    {
        // Quantity changes are applied before the limit changes from the same spend.
        ApplyResourceQuantityChangesIgnoringLimits(country, resourceQuantityChangesOnSpend);
        ApplyResourceChanges(country, resourceLimitChangesOnSpend, true);
    }

    public bool CanSpend(Country country)
    {
        // Only checks that some spend entry is non-zero. The country's current resource levels are
        // not examined.
        return country != null && (HasNonZeroChange(resourceQuantityChangesOnSpend) || HasNonZeroChange(resourceLimitChangesOnSpend));
    }

    public void Destroy(Country country)
    {
        ApplyResourceChanges(country, resourceLimitChangesOnDestroy, true);
    }

    public void Activate(Country country)
    {
        ApplyResourceChanges(country, resourceLimitChangesOnActivation, true);
    }

    public void Deactivate(Country country)
    {
        // The multiplier -1 reverses the activation entries. For example, a +20 limit on
        // activation becomes -20 here.
        ApplyResourceChanges(country, resourceLimitChangesOnActivation, true, -1);
    }

    public string GetBonusesText()
    {
        var builder = new StringBuilder();
        AppendResourceChanges(builder, ResourcesManager.GetLocalizedString("UI", "Every turn"), resourceChangesEveryTurn);
        AppendResourceChanges(builder, ResourcesManager.GetLocalizedString("UI", "Resource limit while active"), resourceLimitChangesOnActivation);
        AppendResourceChanges(builder, ResourcesManager.GetLocalizedString("UI", "Resources when spent"), resourceQuantityChangesOnSpend);
        AppendResourceChanges(builder, ResourcesManager.GetLocalizedString("UI", "Resource limit when spent"), resourceLimitChangesOnSpend);
        AppendResourceChanges(builder, ResourcesManager.GetLocalizedString("UI", "Resource limit when destroyed"), resourceLimitChangesOnDestroy);
        return builder.ToString().TrimEnd();
    }

    private static bool HasNonZeroChange(List<enum_quantity<E_Resource>> changes)
    {
        if (changes == null) return false;
        foreach (var change in changes)
        {
            if (change.changesQuantity != 0) return true;
        }
        return false;
    }

    private static void ApplyResourceChanges(Country country, List<enum_quantity<E_Resource>> changes, bool changeLimit, int multiplier = 1)
    {
        if (country == null || changes == null) return;
        foreach (var change in changes)
        {
            // The multiplier scales both quantity and limit changes. Only Deactivate passes a
            // value other than 1.
            var amount = change.changesQuantity * multiplier;
            if (changeLimit)
            {
                country.Resources[change.resourceToChange].Limit += amount;
            }
            else
            {
                country.Resources[change.resourceToChange] += amount;
            }
        }
    }

    private static void ApplyResourceQuantityChangesIgnoringLimits(Country country, List<enum_quantity<E_Resource>> changes)
    {
        if (country == null || changes == null) return;
        foreach (var change in changes)
        {
            var resource = country.Resources[change.resourceToChange];
            // The new value is the current Quantity plus the change, written through
            // QuantityIgnoringLimits. The spend quantity entries are never scaled by a multiplier.
            resource.QuantityIgnoringLimits = resource.Quantity + change.changesQuantity;
        }
    }

    private static void AppendResourceChanges(StringBuilder output, string label, List<enum_quantity<E_Resource>> changes)
    {
        if (changes == null) return;
        foreach (var change in changes)
        {
            // Each non-zero entry gets its own line with the same label. The text after the label
            // comes from the entry's GetLocalizedString.
            if (change.changesQuantity == 0) continue;
            output.Append(label);
            output.Append(": ");
            output.AppendLine(change.GetLocalizedString(""));
        }
    }
}
