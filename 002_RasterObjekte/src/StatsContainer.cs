using UnityEngine;

/// <summary>
/// Base of the HUD counters that show one value of the country they belong to.
/// </summary>
public class StatsContainer : MonoBehaviour
{
    private Country owningCountry;

    public Country OwningCountry { get => owningCountry; set => owningCountry = value; }
}
