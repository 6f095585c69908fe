/// <summary>
/// Building types; each BuildingInfo names one, and regions look buildings up by it.
/// </summary>
public enum E_Building
{
    None,
    BonusProduction,
    CentralRegion,
}
