/// <summary>
/// The player's leader: the player plays its turns, and its name and look come from the custom
/// leader the player created.
/// </summary>
public class ThePlayer : Leader
{
    public CustomLeaderInfo customLeaderInfo = new CustomLeaderInfo();

    public ThePlayer()
    {
        LeaderType = E_Leader.Player;
        IsPlayer = true;
    }

    public ThePlayer(LeaderMonoBehaviour leaderMonoBehaviour) : base(leaderMonoBehaviour, E_Leader.Player)
    {
        IsPlayer = true;
    }

    public override string LeaderName => customLeaderInfo != null && !string.IsNullOrEmpty(customLeaderInfo.name) ? customLeaderInfo.name : base.LeaderName;

    protected override GameId GetLeaderUnitType()
    {
        return CoreUnitIds.ShadowLeaderCustom;
    }
}
