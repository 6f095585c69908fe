/// <summary>
/// The resource changes of battles and districts, as signed amounts added to a country's resources.
/// </summary>
public class GameRules
{
    public int DefeatFineInVictoryPoints = -5;
    public int VictoryBonusInGold = 10;
    public int VictoryBonusInVictoryPoints = 5;
    public int VictoryOverCountryBonusInVictoryPoints = 20;
    public int DistrictLostInCombat = -3;
    public int DistrictMaintenance = 2;
}
