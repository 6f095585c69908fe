/// <summary>
/// Whether an ability is used actively or works passively.
/// </summary>
public enum E_AbilityType
{
    Active,
    Passive,
}
