/*
 * Secret police agent whose basic attack may misfire. The misfire chance is the number of friendly
 * SecretPolice units times ability 0 variable 1, halved when a MinisterOfSecrets is on the same
 * side. A misfire deals variable 2 damage to the chosen target with its shield lifted; otherwise
 * the normal basic attack runs.
 */
using UnityEngine;
using UnityEngine.Localization;
public class Unit_SecretPoliceAgent : Unit
{
    protected override void ApplyBasicAttack(UnitOnBattleboard target)
    {
        // Worked example: 3 agents with a variable of 10 give 30. Halving uses integer division,
        // so 25 becomes 12.
        int probabilityOfMistake = FindSpecificFriendlyUnitsOnBattleboard(CoreUnitIds.SecretPolice).Count * (int)GetUnitInfo().Abilities[0].Variables[1].variable;
        if (FindSpecificFriendlyCharacterOnBattleboard(CoreUnitIds.MinisterOfSecrets))
        {
            probabilityOfMistake /= 2;
            Debug.Log("Присутсвтие Министра Тайн снижает шанс ошибки, новая вероятность x/2: " + probabilityOfMistake.ToString());
        }
        if (Leader.MakeProbabilityWeightedDecision(probabilityOfMistake))
        {
            Debug.Log("Агентура совершает ошибку. probabilityOfMistake = " + probabilityOfMistake.ToString());
            // The shield is dropped so the mistake damage (variable 2) always lands, then set back
            // to its earlier state.
            bool wasShielded = target.IsShielded;
            target.IsShielded = false;
            // Misfire damage is the raw variable 2, not passed through GetAllDamageBonuses.
            target.RecieveDamage(GetUnitInfo().Abilities[0].Variables[2].variable, battleManager.GetCurrentUnit(), true);
            target.IsShielded = wasShielded;
            battleManager.GetCurrentUnit().ShowEffectText(new LocalizedString("Names_and_Terms", "Mistake").GetLocalizedString(), Color.red, E_Corner.middle);
        }
        else
        {
            base.ApplyBasicAttack(target);
        }
    }
}
