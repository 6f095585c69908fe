using System.Collections.Generic;

/// <summary>
/// The leader of the Unified Kingdom. His sacred districts are the ones he will not give up.
/// </summary>
public class TheUniter : Leader
{
    public List<int> SacredDistricts { get; set; } = new List<int>();

    public TheUniter()
    {
        LeaderType = E_Leader.TheUniter;
    }

    public TheUniter(LeaderMonoBehaviour leaderMonoBehaviour) : base(leaderMonoBehaviour, E_Leader.TheUniter) { }

    protected override GameId GetLeaderUnitType()
    {
        return CoreUnitIds.UniterYoungAdult;
    }
}
