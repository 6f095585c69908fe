/// <summary>
/// Leader kinds; GetLeaderDisplayName falls back to this name when no country has that leader.
/// </summary>
public enum E_Leader
{
    None,
    Player,
    TheCollector,
    TheConqueror,
    TheUniter,
}
