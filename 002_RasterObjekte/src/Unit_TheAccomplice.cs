/*
 * Defines a unit with a basic attack (index 0) and a board-wide ability 1. Ability 1 shields the
 * friendly Conqueror if present, clears freeze on every living friendly and damages every frozen
 * living enemy. ApplyAbility dispatches by index and then calls
 * ApplyAbilitysChangeForArmyActionPoints for that index. CheckAbilityUsageChance scores ability 1
 * from board state, and that score does two jobs: a score of 0 makes the ability unavailable, and
 * AutoTurn caps it at 80 and uses it as the probability for choosing ability 1 over the base turn.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class Unit_TheAccomplice : Unit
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

	/// <summary>
	/// The ability acts on the whole board, so its only target is the unit whose turn it is.
	/// </summary>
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
		UnitOnBattleboard conq = FindSpecificFriendlyCharacterOnBattleboard(CoreUnitIds.Conqueror);
		if(conq != null)
		{
			conq.IsShielded = true;
		}

		foreach(var ub in GetAllAliveFriendlies())
		{
			ub.IsFreezed = false;
		}

		// Enemies are checked after friendlies are unfrozen, which does not affect them. Only
		// enemies already frozen take damage, using the first variable of this unit's ability 1,
		// credited to the current unit.
		foreach(var ub in GetAllAliveEnemies())
		{
			if(ub.IsFreezed)
			{
				ub.RecieveDamage(GetUnitInfo().Abilities[1].Variables[0].variable, battleManager.GetCurrentUnit());
			}
		}
	}

	protected override bool CheckAbilityInavailabilityOverride(int abilityIndex)
	{
		switch(abilityIndex)
		{
			case 0: return base.CheckAbilityInavailabilityOverride(abilityIndex);

			// Unavailable exactly when none of the three conditions scored below holds.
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
			
				// Each of three conditions adds 33: Conqueror on board, any frozen friendly, any
				// frozen enemy. Example: Conqueror present and one frozen enemy gives 66; all
				// three give 99, which AutoTurn's cap reduces to 80.
				int calculatedChance = 0;

				UnitOnBattleboard conq = FindSpecificFriendlyCharacterOnBattleboard(CoreUnitIds.Conqueror);
				if(conq != null)
				{
					calculatedChance += 33;
				}

				var checkFriendliesFreezeList = GetAllAliveFriendlies();
				for(int ubi = 0; ubi < checkFriendliesFreezeList.Count; ubi++)
				{
					if(checkFriendliesFreezeList[ubi].IsFreezed)
					{
						calculatedChance += 33;
						// The break makes the condition add 33 once, however many units are
						// frozen.
						break;
					}
				}
				
				var checkEnemiesFreezeList = GetAllAliveEnemies();
				for(int ubi = 0; ubi < checkEnemiesFreezeList.Count; ubi++)
				{
					if(checkEnemiesFreezeList[ubi].IsFreezed)
					{
						calculatedChance += 33;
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
		// Ability 1 is tried first; if it is unavailable or the leader's weighted decision fails,
		// the base AutoTurn runs.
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
