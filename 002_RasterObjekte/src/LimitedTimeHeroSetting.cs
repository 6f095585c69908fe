/*
 * Describes one gift hero: the calendar days it is available, the unit to create and a localized
 * message, with date checks against the local clock.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.Localization;


[Serializable]
public class LimitedTimeHeroSetting
{
    [Tooltip("x = day, y = month, z = year")]
    public List<Vector3Int> dates;
    
    [JsonIgnore]
    public UnitInfo unitInfoToGift;

    public LocalizedString dateMessage;
    
    /// <summary>
    /// Returns true when the local day, month and year equal any entry. An empty list gives false.
    /// </summary>
    public static bool CheckDate(List<Vector3Int> datesToCheck)
    {
        DateTime now = DateTime.Now;
        foreach (var date in datesToCheck)
        {
            if (now.Day == date.x && now.Month == date.y && now.Year == date.z)
            {
                return true;
            }
        }
        return false;
    }
    
    public bool CheckDate()
    {
        return CheckDate(this.dates);
    }
}
