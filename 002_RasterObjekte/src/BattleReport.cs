/*
 * Builds a summary of a finished battle: which team won, and whether the loser lost its leader,
 * lost all its units, was defending, or had only one district left. The one-argument constructor
 * works out the winner from the BattleManager's two teams, and only when the static playerInvolved
 * flag is set. The three-argument constructor takes a winner that is already known, for an AI-only
 * battle or a player retreat. In every path, flags are set only when the winner is the left team,
 * which is then treated as beating a defending right team.
 */
using System;
using UnityEngine;
using static UnityEngine.UI.CanvasScaler;

public class BattleReport
{
    /// <summary>
    /// This flag is static, so one value is shared by every report. It must be true before the
    /// one-argument constructor runs.
    /// </summary>
    public static bool playerInvolved = false;
    public Team winner = null;
    public bool loosingSideLostLeader = false;
    public bool loosingSideLostAllUnits = false;
    public bool victoryOverCountry = false;
    public bool loosingSideWasDefending = false;

    //Бой закончился. Генерируется отчёт о бое. Участвовал Игрок.
    public BattleReport (BattleManager battleManager)
    {
        if (playerInvolved)
        {
            // With playerInvolved false, this constructor throws ArgumentException instead of
            // building a report.
            Form(battleManager);
        }
        else
        {
            throw new System.ArgumentException();
        }
    }

    //Бой закончился. Генерируется отчёт о бое с уже известным победителем.
    public BattleReport(BattleManager battleManager, Team winner, bool playerRetreated = false)
    {
        this.winner = winner;
        if (!playerRetreated)
        {
            // playerRetreated defaults to false, so leaving it out takes the AI-versus-AI path.
            FormWithNoPlayer(battleManager);
        }
        else
        {
            FormWithRetreatedPlayer(battleManager);
        }
    }

    //Бой закончился. Генерируется отчёт о бое. Участвовал Игрок и его "put down our weapons".
    private void FormWithRetreatedPlayer(BattleManager battleManager)
    {
        if (winner == battleManager.leftTeam)
        {
            loosingSideWasDefending = true;
            // The loser's district count is read at this point. A count of exactly 1 means the
            // district at stake was its last one, so the report marks victoryOverCountry.
            if (winner.enemyTeam.country.DistrictsIds.Count == 1)
            {
                victoryOverCountry = true;
                Debug.LogWarning("Это был последний регион проигравшей стороны. F.");
            }
        }
    }

    //Бой закончился. Генерируется отчёт о бое. Мы наблюдали со стороны ИИ vs ИИ.
    private void FormWithNoPlayer(BattleManager battleManager)
    {
        // This path always records that the loser lost all its units, unlike the retreat path,
        // which leaves that flag false.
        loosingSideLostAllUnits = true;
        if (winner == battleManager.leftTeam)
        {
            loosingSideWasDefending = true;
            if (winner.enemyTeam.country.DistrictsIds.Count == 1)
            {
                victoryOverCountry = true;
                Debug.LogWarning("Это был последний регион проигравшей ИИ-стороны. F.");
            }
        }
    }

    //Бой закончился. Генерируется отчёт о бое. Участвовал Игрок.
    private void Form(BattleManager battleManager)
    {
        // The right team is checked after the left one. If both leaders have fallen, the second
        // check wins and winner ends up as the left team.
        if (battleManager.leftTeam.CheckForDeadLeader() != null)
        {
            winner = battleManager.rightTeam;
            loosingSideLostLeader = true;
            victoryOverCountry = true;
            Debug.LogWarning("Левая команда потеряла Лидера (окончательно)! F.");
        }
        if (battleManager.rightTeam.CheckForDeadLeader() != null)
        {
            winner = battleManager.leftTeam;
            loosingSideLostLeader = true;
            victoryOverCountry = true;
            Debug.LogWarning("Правая команда потеряла Лидера (окончательно)! F.");
        }
        // Unit losses decide the winner only when no leader died. A dead leader outranks an
        // emptied field.
        if (!loosingSideLostLeader)
        {
            if (battleManager.CheckForAllTeamsUnitsGone(battleManager.leftTeam))
            {
                winner = battleManager.rightTeam;
                loosingSideLostAllUnits = true;
                Debug.Log("Левая команда потеряла всех юнитов на поле.");
            }
            // If both sides have no units left, the same override applies and the left team is
            // recorded as winner.
            if (battleManager.CheckForAllTeamsUnitsGone(battleManager.rightTeam))
            {
                winner = battleManager.leftTeam;
                loosingSideLostAllUnits = true;
                Debug.Log("Правая команда потеряла всех юнитов на поле.");
            }
        }
        if (winner == battleManager.leftTeam)
        {
            loosingSideWasDefending = true;
            // A report where neither side lost its leader or all its units keeps winner as null.
            // It also skips this block, because that null winner does not equal leftTeam.
            if (winner != null && winner.enemyTeam.country.DistrictsIds.Count == 1)
            {
                victoryOverCountry = true;
                Debug.LogWarning("Это был последний регион проигравшей стороны. F.");
            }
        }
    }
}
