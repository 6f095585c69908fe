/// <summary>
/// The country whose army a mod character joins at the start. Read from the character file by
/// name.
/// </summary>
public enum ModStartingCountry
{
    TheExpedition,
    TheShadowLands,
    TheOneKingdom,
    TheWarTribe,
}
