/// <summary>
/// Kinds of region bonus; None is the first value, and so the default.
/// </summary>
public enum E_RegionBonus
{
    None,
    VictoryPoints,
}
