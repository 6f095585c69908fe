public enum E_Country
{
    /// <summary>
    /// The numbers of the four countries are their indexes in GameSession.Countries and their CountryId.
    /// </summary>
    None = -1,
    ShadowLands = 0,
    TheUnifiedKingdom = 1,
    TheWarTribe = 2,
    Expedition = 3,
    Ronin = 4,
}
