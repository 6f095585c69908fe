/// <summary>
/// Whether a unit is a plain unit, a hero or a leader.
/// </summary>
public enum E_UnitClassification
{
    Unit,
    Hero,
    Leader,
}
