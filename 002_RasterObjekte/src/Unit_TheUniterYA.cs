/*
 * Defines a unit whose ability 1 heals every living friendly by the ability's first variable. It
 * then shields two different random friendlies, or only one if just one is alive. AutoTurn uses
 * ability 1 whenever CheckAbilityAvailability allows and otherwise falls back to the base turn.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class Unit_TheUniterYA : Unit
{
	public override void ApplyAbility(int abilityIndex, UnitOnBattleboard target)
	{
		switch(abilityIndex)
		{
			case 0: ApplyBasicAttack(target);break;

			case 1: ApplyAbility1();break;

			// Unknown indices return here and skip the action-point change below.
			default: return;
		}

		ApplyAbilitysChangeForArmyActionPoints(abilityIndex);
	}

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

	public void ApplyAbility1()
	{
		List<UnitOnBattleboard> friendlies = GetAllAliveFriendlies();
		foreach(var ub in friendlies)
		{
			ub.RecieveHeal(GetUnitInfo().Abilities[1].Variables[0].variable, battleManager.GetCurrentUnit());
		}

		int r = UnityEngine.Random.Range(0, friendlies.Count);
		friendlies[r].IsShielded = true;

		if(friendlies.Count > 1)
		{
			int r2;
			// Rerolls until r2 differs from r; the Count > 1 guard ensures a different index
			// exists, so the loop can end.
			do
			{
				r2 = UnityEngine.Random.Range(0, friendlies.Count);
			}
			while(r2 == r);
			friendlies[r2].IsShielded = true;
		}
	}

	public override void AutoTurn()
	{
		int currentAbilityIndex = 1;
		if(CheckAbilityAvailability(currentAbilityIndex))
		{
			battleManager.AutoTurn(currentAbilityIndex, battleManager.GetCurrentUnit());
		}
		else
		{
			base.AutoTurn();
		}
	}
}
