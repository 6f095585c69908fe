/// <summary>
/// The leader whose army a mod character joins at the start. Read from the character file by name.
/// </summary>
public enum ModStartingLeader
{
    Player,
    Explorer,
    Conqueror,
    TeenUniter,
    YoungAdultUniter,
}
