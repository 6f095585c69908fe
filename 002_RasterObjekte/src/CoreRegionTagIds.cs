/// <summary>
/// Holds a shared read-only game id for a core region tag, so code can refer to that tag without
/// repeating its id string.
/// </summary>
public static class CoreRegionTagIds
{
    public static readonly GameId SacredLandOfTheOne =
        new GameId("core.tag.region.sacred_land_of_the_one");
}
