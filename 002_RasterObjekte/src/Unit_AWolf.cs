/*
 * Wolf unit whose basic attack can go astray. Its only offered target is the battle manager's
 * current unit, and the attack then picks the real victim itself. When no Wildboy is on either
 * side, a roll with the chance from ability 0 variable 1 sends the attack at a random friendly
 * that is not a wolf. Otherwise it strikes enemies, choosing among enemy wolves first when there
 * are any.
 */
using UnityEngine;
using UnityEngine.Localization;
using System.Collections.Generic;
public class Unit_AWolf : Unit
{
    public override List<UnitOnBattleboard> GetPossibleTargets(int abilityIndex)
    {
        return new List<UnitOnBattleboard>() { battleManager.GetCurrentUnit() };
    }

    protected override void ApplyBasicAttack(UnitOnBattleboard target)
    {
        // Each lookup gives null when no Wildboy is found. The chance of a mistake exists only
        // when neither side has one.
        if (!FindSpecificFriendlyCharacterOnBattleboard(CoreUnitIds.Wildboy) && !FindSpecificEnemyCharacterOnBattleboard(CoreUnitIds.Wildboy))
        {
            List<UnitOnBattleboard> friendlyUnits = GetAllAliveFriendlies();
            friendlyUnits.Remove(FindSpecificFriendlyCharacterOnBattleboard(CoreUnitIds.Wildboy));
            // Fellow wolves are removed from the friendly targets, so a mistake never hits a wolf.
            List<UnitOnBattleboard> friendlyWolves = FindSpecificFriendlyUnitsOnBattleboard(CoreUnitIds.Wolf);
            for (int i = 0; i < friendlyWolves.Count; i++)
            {
                friendlyUnits.Remove(friendlyWolves[i]);
            }
            if (friendlyUnits.Count > 0)
            {
                // The mistake chance is variable 1 of ability 0, truncated to an int.
                if (Leader.MakeProbabilityWeightedDecision((int)GetUnitInfoVariable(0, 1)))
                {
                    battleManager.GetCurrentUnit().ShowEffectText(new LocalizedString("Names_and_Terms", "Mistake").GetLocalizedString(), Color.red, E_Corner.middle);
                    WolfBasicAttack(friendlyUnits);
                    return;
                }
                Debug.Log("Не ошибаемся. Шанс Ошибки не выпал.");
            }
            else
            {
                Debug.Log("Не ошибаемся. Нет дружественных Персонажей пригодных для применения Ошибки!");

            }
        }
        else
        {
            Debug.Log("Не ошибаемся. Дикий Мальчик присутствует на Поле. Шанс Ошибки убран!");
        }
        // Reached when there is no mistake, and also when no friendly target is left for one.
        WolfBasicAttack(GetAllAliveEnemies());
    }
    protected void WolfBasicAttack(List<UnitOnBattleboard> possibleTargets)
    {
        // Wolves in the given list are preferred, so a random wolf is picked whenever any is
        // present.
        List<UnitOnBattleboard> enemyWolves = FindSpecificUnitsOnBattleboard(CoreUnitIds.Wolf, possibleTargets);
        if (enemyWolves.Count > 0)
        {
            possibleTargets = enemyWolves;
        }
        // The target passed to ApplyBasicAttack is ignored; the victim is always chosen at random
        // here.
        base.ApplyBasicAttack(possibleTargets[UnityEngine.Random.Range(0, possibleTargets.Count)]);
    }
}
