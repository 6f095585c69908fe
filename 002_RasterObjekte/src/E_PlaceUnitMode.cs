/// <summary>
/// The two modes of placing units: withdrawal, or selection for a fight.
/// </summary>
public enum E_PlaceUnitMode
{
    Withdrawal,
    FightSelection,
}
