using System.Collections.Generic;

/// <summary>
/// A country's characters and units, with the heroes that died for good and the limited-time
/// heroes whose time ran out.
/// </summary>
public class Army
{
    public List<Unit> Units = new List<Unit>();
    public List<Unit> DiedHeroes = new List<Unit>();
    public List<Unit> LimitedTimeEndedUnits = new List<Unit>();

    /// <summary>
    /// The first living unit of that definition, or null.
    /// </summary>
    public Unit FindSpecificCharacter(GameId definitionId)
    {
        return Units.Find(unit => unit.DefinitionId == definitionId);
    }
}
