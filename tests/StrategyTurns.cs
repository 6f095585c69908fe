// For the strategy tests that pass turns: the AI leaders' wars are chance, so a test starts its turns
// from a fixed chance (one with a quiet start) and gives up a battle an AI starts against the player.
using UnityEngine;

public static class StrategyTurns
{
    public static void QuietStart() { Random.InitState(2); }

    public static void EndTurn(Host host)
    {
        host.Run("click \"Canvas/End turn\"", "frames 2");
        for (int i = 0; i < 5 && GameManager.Instance.IsInBattleMode; i++)
            host.Run("click \"Canvas/BattleManager/battlePreviewScreen/Retreat\"", "frames 2", "click \"ConfirmBox(Clone)/Confirm\"", "frames 2",
                "click \"Canvas/BattleManager/battleOverScreen/Close\"", "frames 2");
    }
}
