/// <summary>
/// War or peace between two countries, named by their ids.
/// </summary>
public class Relationship
{
    public int FirstCountryId;
    public int SecondCountryId;
    public bool AtWar;

    public Relationship() { }

    public Relationship(int firstCountryId, int secondCountryId, bool atWar)
    {
        FirstCountryId = firstCountryId;
        SecondCountryId = secondCountryId;
        AtWar = atWar;
    }

    public bool Concerns(int countryId)
    {
        return FirstCountryId == countryId || SecondCountryId == countryId;
    }
}
