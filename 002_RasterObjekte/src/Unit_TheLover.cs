/*
 * Defines a unit whose ability 1 heals the friendly Explorer and the current unit by the ability's
 * first variable and shields the Explorer. The availability override blocks the ability when the
 * Explorer is not on the board, or when both it and the current unit have CurrentDefPoints equal
 * to MaxDefPoints. AutoTurn builds its own probability: 40 if the Explorer is below full, 20 if
 * the current unit is below full and 20 if the Explorer is unshielded. If the ability is
 * unavailable or the decision fails, it falls back to the base turn.
 */
using System.Collections.Generic;
using UnityEngine;

public class Unit_TheLover : Unit
{
	public override List<UnitOnBattleboard> GetPossibleTargets(int abilityIndex)
	{
		switch(abilityIndex)
		{
			case 0: return GetPossibleTargetsForBasicAttack();
			case 1: return GetPossibleTargetsForAbility1();
			default: return null;
		}
	}

	public List<UnitOnBattleboard> GetPossibleTargetsForAbility1()
	{
		return new List<UnitOnBattleboard>(){battleManager.GetCurrentUnit()};
	}

	public override void ApplyAbility(int abilityIndex, UnitOnBattleboard target)
	{
		switch(abilityIndex)
		{
			case 0: ApplyBasicAttack(target);break;

			case 1: ApplyAbility1();break;
		}

		ApplyAbilitysChangeForArmyActionPoints(abilityIndex);
	}

	public void ApplyAbility1()
	{
		// The Explorer is used without a null check, so this depends on it being on the board,
		// which the availability override requires. The Explorer gets both the heal and the
		// shield, then the current unit gets a heal of the same amount.
		UnitOnBattleboard exp = FindSpecificFriendlyCharacterOnBattleboard(CoreUnitIds.Explorer);
		exp.RecieveHeal(GetUnitInfo().Abilities[1].Variables[0].variable, battleManager.GetCurrentUnit());
		exp.IsShielded = true;

		battleManager.GetCurrentUnit().RecieveHeal(GetUnitInfo().Abilities[1].Variables[0].variable, battleManager.GetCurrentUnit());
	}

	protected override bool CheckAbilityInavailabilityOverride(int abilityIndex)
	{
		switch(abilityIndex)
		{
			case 0: return base.CheckAbilityInavailabilityOverride(abilityIndex);

			case 1:
				UnitOnBattleboard exp = FindSpecificFriendlyCharacterOnBattleboard(CoreUnitIds.Explorer);
				if(exp == null)
				{
					Debug.Log("Исследователя нет на поле.");
					return true;
				}
				else
				{
					var isExpMaxHealth = false;
					var isUniterMaxHealth = false;
					if(exp.unit.CurrentDefPoints == exp.unit.MaxDefPoints)
					{
						isExpMaxHealth = true;
					}

					if(battleManager.GetCurrentUnit().unit.CurrentDefPoints == battleManager.GetCurrentUnit().unit.MaxDefPoints)
					{
						isUniterMaxHealth = true;
					}

					if(isExpMaxHealth && isUniterMaxHealth)
					{
						Debug.Log("Исследователь и мы - полные");
						return true;
					}

				}
				// Reaching here means at least one of the two is below full, so control falls
				// through to return false and the ability stays available.
				break;

			default: return false;
		}

		return false;
	}

	
	public override void AutoTurn()
	{
		int currentAbilityIndex = 1;
		if(CheckAbilityAvailability(currentAbilityIndex))
		{
			int calculatedProbability = 0;
			var exp = FindSpecificFriendlyCharacterOnBattleboard(CoreUnitIds.Explorer);
			var isExpMaxHealth = exp.unit.CurrentDefPoints == exp.unit.MaxDefPoints;
			var isUniterMaxHealth = battleManager.GetCurrentUnit().unit.CurrentDefPoints == battleManager.GetCurrentUnit().unit.MaxDefPoints;
			// Example: Explorer damaged and unshielded with the current unit full gives 40 + 20 =
			// 60; the largest possible value is 80.
			if(!isExpMaxHealth)
			{
				calculatedProbability += 40;
			}
			if(!isUniterMaxHealth)
			{
				calculatedProbability += 20;
			}

			if(!exp.IsShielded)
			{
				calculatedProbability += 20;
			}

			Debug.Log("countedProbability (The Lover) = " + calculatedProbability.ToString());

			if(Leader.MakeProbabilityWeightedDecision(calculatedProbability))
			{
				battleManager.AutoTurn(currentAbilityIndex, battleManager.GetCurrentUnit());
				return;
			}
		}

		base.AutoTurn();
	}
}
