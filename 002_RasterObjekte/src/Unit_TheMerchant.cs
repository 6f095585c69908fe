/*
 * Defines a unit whose basic attack may also steal gold from the enemy country, and whose ability
 * 1 heals every living friendly by twice the current unit's health. The ability's usage score is
 * the percentage of living friendlies that are damaged. A score of 0 makes the ability
 * unavailable, and AutoTurn uses the score, capped at 80, as the probability for using it over the
 * base turn.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class Unit_TheMerchant : Unit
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

	//Воровство
	protected override void ApplyBasicAttack(UnitOnBattleboard target)
	{
		// The normal attack always runs first; the theft roll below follows it regardless of the
		// attack's outcome.
		base.ApplyBasicAttack(target);

		// Variables[2] of ability 0 is the chance passed to the leader's weighted decision and
		// Variables[1] is the amount; both are cast to int.
		if(Leader.MakeProbabilityWeightedDecision((int)GetUnitInfo().Abilities[0].Variables[2].variable))
		{
			int gold = (int)GetUnitInfo().Abilities[0].Variables[1].variable;
			// Gold moves only if the enemy country holds at least the full amount, so the transfer
			// is all or nothing. Example: amount 10 with the enemy holding 7 moves nothing.
			if(battleManager.currentTurnTeam.enemyTeam.country.Resources[E_Resource.Gold] >= gold)
			{
				battleManager.currentTurnTeam.enemyTeam.country.Resources[E_Resource.Gold] -= gold;
				battleManager.currentTurnTeam.country.Resources[E_Resource.Gold] += gold;
				Debug.Log($"Украли {gold} Золота!");

				// Both sides get floating text: the attacker shows a yellow plus amount and the
				// target a red minus amount. The word comes from the Names_and_Terms localization
				// table.
				battleManager.GetCurrentUnit().ShowEffectText("+" + gold.ToString() + " " +
															new UnityEngine.Localization.LocalizedString("Names_and_Terms", "Gold").GetLocalizedString(),
															Color.yellow, E_Corner.middle);

				target.ShowEffectText("-" + gold.ToString() + " " +
															new UnityEngine.Localization.LocalizedString("Names_and_Terms", "Gold").GetLocalizedString(),
															Color.red, E_Corner.middle);
			}
			else
			{
				Debug.Log("Хотели украсть Золото, но у них его нет)");
			}
		}
		else
		{
			Debug.Log("Не будем красть Золото.");
		}
	}

	public void ApplyAbility1()
	{
		// The cast binds to CurrentHealth before the doubling. The same amount goes to every
		// living friendly, including the current unit.
		int healPower = (int)battleManager.GetCurrentUnit().unit.CurrentHealth * 2;
		Debug.Log("healPower = " + healPower.ToString());

		List<UnitOnBattleboard> friendlies = GetAllAliveFriendlies();
		foreach(var ub in friendlies)
		{
			ub.RecieveHeal(healPower, battleManager.GetCurrentUnit());
		}
	}

	protected override bool CheckAbilityInavailabilityOverride(int abilityIndex)
	{
		switch(abilityIndex)
		{
			case 0: return base.CheckAbilityInavailabilityOverride(abilityIndex);

			case 1: if(CheckAbilityUsageChance(abilityIndex, 100) == 0) {return true;} return false;

			default: return false;
		}
	}

	protected override int CheckAbilityUsageChance(int abilityIndex, int maxChance = 100)
	{
		switch(abilityIndex)
		{
			case 0: return 100;
			
			case 1:
			
				int calculatedChance = 0;

				var friendlies = GetAllAliveFriendlies();
				int count = 0;
				for(int ubi = 0; ubi < friendlies.Count; ubi++)
				{
					if(friendlies[ubi].IsDamaged)
					{
						count++;
					}
				}
				
				// The float division keeps the fraction until the cast truncates. Example: 3
				// damaged out of 4 gives 75, which AutoTurn's cap of 80 leaves unchanged; 1 of 3
				// gives 33.
				calculatedChance = (int)((float)count / (float)friendlies.Count * 100f);

				return Math.Min(maxChance, calculatedChance);

			default: return 0;
		}
	}
	
	public override void AutoTurn()
	{
		int currentAbilityIndex = 1;
		if(CheckAbilityAvailability(currentAbilityIndex) && Leader.MakeProbabilityWeightedDecision(CheckAbilityUsageChance(currentAbilityIndex, 80)))
		{
			battleManager.AutoTurn(currentAbilityIndex, battleManager.GetCurrentUnit());
		}
		else
		{
			base.AutoTurn();
		}
	}
}
