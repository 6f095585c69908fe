/*
 * Defines a unit whose ability 1 heals every living friendly of classification Unit by the
 * ability's first variable and clears their freeze. It targets only the current unit because it
 * acts on the whole board. The usage score adds 17 for any frozen and 17 for any damaged friendly
 * Unit, and is 0 when there are none. A score of 0 makes the ability unavailable; otherwise
 * AutoTurn uses the score, capped at 80, as the probability for choosing it over the base turn.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class Unit_TheAccompliceDefector : Unit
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
		foreach(var ub in GetAllAliveFriendlies())
		{
			// Friendlies of any other classification are skipped and receive neither heal nor
			// unfreeze.
			if(ub.unit.GetUnitInfo().UnitClassification == E_UnitClassification.Unit)
			{
				ub.RecieveHeal(GetUnitInfo().Abilities[1].Variables[0].variable, battleManager.GetCurrentUnit());
				ub.IsFreezed = false;
			}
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

				var friendliesUnits = GetAllAliveFriendlies(E_UnitClassification.Unit);
				// With no friendly of classification Unit there is nothing to heal or unfreeze, so
				// the score is 0 and the ability becomes unavailable.
				if(friendliesUnits.Count == 0) return 0;

				// Example: one frozen and one damaged Unit gives 34, the largest possible score,
				// so the 80 cap in AutoTurn never lowers it.
				for(int ubi = 0; ubi < friendliesUnits.Count; ubi++)
				{
					if(friendliesUnits[ubi].IsFreezed)
					{
					calculatedChance += 17;
					break;
					}
				}

				for(int ubi = 0; ubi < friendliesUnits.Count; ubi++)
				{
					if(friendliesUnits[ubi].IsDamaged)
					{
						calculatedChance += 17;
						break;
					}
				}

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
