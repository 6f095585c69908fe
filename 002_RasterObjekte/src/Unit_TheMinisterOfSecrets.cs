/*
 * Defines a unit whose ability 1 shields the first friendly Leader found and unfreezes up to two
 * frozen friendlies in list order. The availability override blocks the ability only when there is
 * neither an unshielded friendly Leader nor any frozen friendly. AutoTurn uses the ability with a
 * fixed weight of 85 whenever it is available.
 */
using System.Collections.Generic;
using UnityEngine;

public class Unit_TheMinisterOfSecrets : Unit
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
		List<UnitOnBattleboard> friendlies = GetAllAliveFriendlies();
		for(int ubi = 0; ubi < friendlies.Count; ubi++)
		{
			if(friendlies[ubi].unit.GetUnitInfo().UnitClassification == E_UnitClassification.Leader)
			{
				friendlies[ubi].IsShielded = true;
				// Only the first Leader in the list is shielded.
				break;
			}
		}

		// Counts down from two, and the check at the top of the loop stops it after the second
		// unfreeze. Example: with four frozen friendlies, only the first two in list order are
		// unfrozen.
		int iterationCount = 2;
		for(int ubi = 0; ubi < friendlies.Count; ubi++)
		{
			if(iterationCount == 0)
			{
				break;
			}

			if(friendlies[ubi].IsFreezed)
			{
				iterationCount -= 1;
				friendlies[ubi].IsFreezed = false;
			}
		}
	}

	protected override bool CheckAbilityInavailabilityOverride(int abilityIndex)
	{
		switch(abilityIndex)
		{
			case 0: return base.CheckAbilityInavailabilityOverride(abilityIndex);

			case 1:
				List<UnitOnBattleboard> friendlies = GetAllAliveFriendlies();
				var isThereLeader = false;
				for(int ubi = 0; ubi < friendlies.Count; ubi++)
				{
					if(friendlies[ubi].unit.GetUnitInfo().UnitClassification == E_UnitClassification.Leader)
					{
						isThereLeader = true;
						// A Leader that is already shielded counts the same as having no Leader;
						// only the first Leader found is checked.
						if(friendlies[ubi].IsShielded)
						{
							isThereLeader = false;
						}
						break;
					}
				}

				var isThereFreezed = false;
				for(int ubi = 0; ubi < friendlies.Count; ubi++)
				{
					
					if(friendlies[ubi].IsFreezed)
					{
						isThereFreezed = true;
						break;
					}
				}

				if(!isThereLeader && !isThereFreezed)
				{
					return true;
				}
				// Falls through to return false, leaving the ability available.
				break;

			default: return false;
		}

		return false;
	}

	
	public override void AutoTurn()
	{
		int currentAbilityIndex = 1;
		if(CheckAbilityAvailability(currentAbilityIndex) && Leader.MakeProbabilityWeightedDecision(85))
		{
			battleManager.AutoTurn(currentAbilityIndex, battleManager.GetCurrentUnit());
		}
		else
		{
			base.AutoTurn();
		}
	}
}
