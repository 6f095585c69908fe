/// <summary>
/// The leader of the War Tribe: quicker to go to war and to attack than the others.
/// </summary>
public class TheConqueror : Leader
{
    protected override int WarDeclarationChance => 30;
    protected override int AttackChance => 80;

    public TheConqueror()
    {
        LeaderType = E_Leader.TheConqueror;
    }

    public TheConqueror(LeaderMonoBehaviour leaderMonoBehaviour) : base(leaderMonoBehaviour, E_Leader.TheConqueror) { }

    protected override GameId GetLeaderUnitType()
    {
        return CoreUnitIds.Conqueror;
    }
}
