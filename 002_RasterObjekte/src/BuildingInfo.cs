using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Localization;

/// <summary>
/// Data of one building type: its name and picture, its cost, and the resource changes it makes
/// each turn, when activated and when deactivated.
/// </summary>
[CreateAssetMenu(fileName = "BuildingInfo", menuName = "Building Info", order = 51)]
public class BuildingInfo : ScriptableObject
{
    public E_Building buildingType;
    public LocalizedString buildingName = new LocalizedString();
    /// <summary>
    /// When set, shown instead of the text built from the resource lists.
    /// </summary>
    public LocalizedString buildingDescriptionOverride = new LocalizedString();
    public Sprite buildingSprite;

    public List<enum_quantity<E_Resource>> buildingCost = new List<enum_quantity<E_Resource>>();
    public List<enum_quantity<E_Resource>> resoursesChangesEveryTurn = new List<enum_quantity<E_Resource>>();
    public List<enum_quantity<E_Resource>> resoursesChangesOnActivation = new List<enum_quantity<E_Resource>>();
    public List<enum_quantity<E_Resource>> resourseLimitsChangesOnActivation = new List<enum_quantity<E_Resource>>();
    public List<enum_quantity<E_Resource>> resoursesChangesOnDeactivation_Additional = new List<enum_quantity<E_Resource>>();

    public bool destroyOnLoosingRegion;
}
