/*
 * Defines a unit whose ability 1 strips shields from every living enemy and then freezes one of
 * them at random. Its own override never blocks the ability. AutoTurn picks it with a fixed weight
 * of 80 whenever CheckAbilityAvailability allows, otherwise it falls back to the base turn.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class Unit_TheConqueror : Unit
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
		List<UnitOnBattleboard> enemies = GetAllAliveEnemies();
		foreach(var ub in enemies)
		{
			ub.IsShielded = false;
		}

		// Random.Range with int arguments excludes the upper bound, so r runs from 0 to Count-1.
		// Shields are removed first, including from the enemy that then gets frozen.
		int r = UnityEngine.Random.Range(0, enemies.Count);
				enemies[r].IsFreezed = true;
	}

	protected override bool CheckAbilityInavailabilityOverride(int abilityIndex)
	{
		switch(abilityIndex)
		{
			case 0: return base.CheckAbilityInavailabilityOverride(abilityIndex);

			// No board condition blocks ability 1, while the basic attack defers to the base
			// check.
			case 1: return false;

			default: return false;
		}
	}

	public override void AutoTurn()
	{
		int currentAbilityIndex = 1;
		if(CheckAbilityAvailability(currentAbilityIndex) && Leader.MakeProbabilityWeightedDecision(80))
		{
			battleManager.AutoTurn(currentAbilityIndex, battleManager.GetCurrentUnit());
		}
		else
		{
			base.AutoTurn();
		}
	}
}
