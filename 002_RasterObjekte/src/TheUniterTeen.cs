/*
 * Leader variant of TheUniter that gives a diplomatic warning when a player-led country holds one
 * of its sacred districts. HandleSacredDistricts stores the result of the check in
 * specialWarLinePending. Warnings are limited by LastSacredLandWarningTurn and by the warning
 * interval in turns set on GameManager.
 */
using UnityEngine;

public class TheUniterTeen : TheUniter
{
    /// <summary>
    /// int.MinValue means no warning has been given yet.
    /// </summary>
    public int LastSacredLandWarningTurn { get; set; } = int.MinValue;

    public TheUniterTeen()
    {

    }

    public TheUniterTeen(LeaderMonoBehaviour leaderMonoBehaviour) : base(leaderMonoBehaviour) { }

    protected override GameId GetLeaderUnitType()
    {
        return CoreUnitIds.UniterTeen;
    }

    protected override void HandleSacredDistricts()
    {
        specialWarLinePending = CheckSacredLandWarning();
    }

    private bool CheckSacredLandWarning()
    {
        if (!CanWarnThisTurn()) return false;

        // Stops at the first sacred district held by a player-led country other than this leader's
        // own; unheld and own districts are skipped.
        for (int i = 0; i < SacredDistricts.Count; i++)
        {
            Country holder = LeaderMonoBehaviour.GameManager.gameSession
                .FindDistrictById(SacredDistricts[i]).holder;
            if (holder != null && holder != Country && holder.Leader.IsPlayer)
            {
                LastSacredLandWarningTurn = LeaderMonoBehaviour.GameManager.gameSession.CurrentMove;
                Debug.Log("Sacred district " + LeaderMonoBehaviour.GameManager.gameSession.FindDistrictById(SacredDistricts[i]).DistrictName + " of Teen Uniter was captured by the player. Teen Uniter sends a diplomatic warning.");
                return true;
            }
        }

        return false;
    }

    private bool CanWarnThisTurn()
    {
        // The interval is at least 1, so a zero or negative setting still allows at most one
        // warning per move. With a last warning at move 10 and an interval of 3, the next warning
        // can come at move 13.
        int interval = Mathf.Max(1, LeaderMonoBehaviour.GameManager.TeenUniterSacredLandWarningIntervalTurns);
        // The sentinel is tested first so the subtraction never runs with int.MinValue, which
        // would overflow.
        return LastSacredLandWarningTurn == int.MinValue
            || (LeaderMonoBehaviour.GameManager.gameSession.CurrentMove - LastSacredLandWarningTurn) >= interval;
    }
}
