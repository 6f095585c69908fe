/// <summary>
/// Where a mod character first appears: in a free region, or in a starting country's or leader's
/// army. Read from the character file by name.
/// </summary>
public enum ModAppearanceMode
{
    RandomRegion,
    StartingCountry,
    StartingLeader,
}
