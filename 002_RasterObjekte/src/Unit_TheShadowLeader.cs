/*
 * Defines a unit with two targeted abilities: ability 1 shields a chosen living unit of the team
 * whose turn it is, and ability 2 freezes a chosen living unit of that team's enemyTeam. Neither
 * ability is blocked by its own override. AutoTurn tries ability 1 with weight 60 on a random
 * ally, then ability 2 with weight 60 on a random enemy, and falls back to the base turn if both
 * are skipped.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class Unit_TheShadowLeader : Unit
{
	public override List<UnitOnBattleboard> GetPossibleTargets(int abilityIndex)
	{
		switch(abilityIndex)
		{
			case 0: return GetPossibleTargetsForBasicAttack();
			case 1: return GetPossibleTargetsForAbility1();
			case 2: return GetPossibleTargetsForAbility2();
			default: return null;
		}
	}

	public List<UnitOnBattleboard> GetPossibleTargetsForAbility1()
	{
		// Targets come from battleManager.currentTurnTeam rather than this unit's own friendly
		// lookup.
		return battleManager.currentTurnTeam.GetAllAliveFriendlies();
	}

	public List<UnitOnBattleboard> GetPossibleTargetsForAbility2()
	{
		return battleManager.currentTurnTeam.enemyTeam.GetAllAliveFriendlies();
	}

	public override void ApplyAbility(int abilityIndex, UnitOnBattleboard target)
	{
		switch(abilityIndex)
		{
			case 0: ApplyBasicAttack(target);break;

			case 1: ApplyAbility1(target);break;

			case 2: ApplyAbility2(target);break;
		}

		ApplyAbilitysChangeForArmyActionPoints(abilityIndex);
	}

	public void ApplyAbility1(UnitOnBattleboard target)
	{
		target.IsShielded = true;
	}

	public void ApplyAbility2(UnitOnBattleboard target)
	{
		target.IsFreezed = true;
	}

	protected override bool CheckAbilityInavailabilityOverride(int abilityIndex)
	{
		switch(abilityIndex)
		{
			case 0: return base.CheckAbilityInavailabilityOverride(abilityIndex);

			default: return false;
		}
	}

	public override void AutoTurn()
	{
		int currentAbilityIndex = 1;
		if(CheckAbilityAvailability(currentAbilityIndex) && Leader.MakeProbabilityWeightedDecision(60))
		{
			List<UnitOnBattleboard> targ = GetPossibleTargetsForAbility1();
			// Random.Range with int arguments excludes the upper bound, so any unit in the list
			// can be picked.
			battleManager.AutoTurn(currentAbilityIndex, targ[UnityEngine.Random.Range(0, targ.Count)]);
		}
		else if(CheckAbilityAvailability(2) && Leader.MakeProbabilityWeightedDecision(60))
		{
			List<UnitOnBattleboard> targ = GetPossibleTargetsForAbility2();
			battleManager.AutoTurn(2, targ[UnityEngine.Random.Range(0, targ.Count)]);
		}
		else
		{
			base.AutoTurn();
		}
	}
}
