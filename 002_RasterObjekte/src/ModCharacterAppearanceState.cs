/*
 * Serializable record of whether a mod character appeared; both ids default to -1.
 */
using System;

[Serializable]
public class ModCharacterAppearanceState
{
    public GameId characterDefinitionId;
    public bool occurred;
    public int regionId = -1;
    public int benefitedCountryId = -1;
}
