/*
 * Defines a unit whose ability 1 shields the current unit and freezes up to two distinct random
 * living enemies that are neither Leader nor Hero. Its usage score rewards being unshielded and
 * having unfrozen enemy Units. A score of 0 makes the ability unavailable, and AutoTurn uses the
 * score, capped at 90, as the probability for ability 1 before falling back to the base turn.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class Unit_TheExplorer : Unit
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
		battleManager.GetCurrentUnit().IsShielded = true;
		List<UnitOnBattleboard> enemiesWithoutLeadersAndHeroes = GetAllAliveEnemies();
		Debug.Log(enemiesWithoutLeadersAndHeroes.Count);
		enemiesWithoutLeadersAndHeroes.RemoveAll(item => item.unit.GetUnitInfo().UnitClassification == E_UnitClassification.Leader || 
														 item.unit.GetUnitInfo().UnitClassification == E_UnitClassification.Hero);
		Debug.Log(enemiesWithoutLeadersAndHeroes.Count);
		// Picks at most two targets. Each chosen enemy is removed from the list so the second pick
		// cannot repeat it, and the loop ends early if fewer than two candidates remain.
		for(int e = 2; enemiesWithoutLeadersAndHeroes.Count > 0 && e > 0; --e)
		{
			int r = UnityEngine.Random.Range(0, enemiesWithoutLeadersAndHeroes.Count);
			enemiesWithoutLeadersAndHeroes[r].IsFreezed = true;
			enemiesWithoutLeadersAndHeroes.RemoveAt(r);
		}
	}

	protected override bool CheckAbilityInavailabilityOverride(int abilityIndex)
	{
		switch(abilityIndex)
		{
			case 0: return base.CheckAbilityInavailabilityOverride(abilityIndex);

			case 1: return CheckAbilityUsageChance(abilityIndex, 100) == 0;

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

				if(!battleManager.GetCurrentUnit().IsShielded)
				calculatedChance += 30;

				// Each unfrozen enemy Unit adds 35, capped at 70. Example: unshielded with three
				// unfrozen enemy Units gives 30 + 70 = 100, which AutoTurn reduces to 90; shielded
				// with none gives 0, making the ability unavailable.
				var enemies = GetAllAliveEnemies(E_UnitClassification.Unit);
				enemies.RemoveAll(item => item.IsFreezed);
				calculatedChance += Math.Min(70, enemies.Count * 35);

				Debug.Log("calculatedChance " + calculatedChance.ToString());

				return Math.Min(maxChance, calculatedChance);

			default: return 0;
		}
	}

	
	public override void AutoTurn()
	{
		int currentAbilityIndex = 1;
		if(CheckAbilityAvailability(currentAbilityIndex) && Leader.MakeProbabilityWeightedDecision(CheckAbilityUsageChance(currentAbilityIndex, 90)))
		{
			battleManager.AutoTurn(currentAbilityIndex, battleManager.GetCurrentUnit());
		}
		else
		{
			base.AutoTurn();
		}
	}
}
