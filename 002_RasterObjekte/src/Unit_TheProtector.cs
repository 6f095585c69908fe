/*
 * Defines a unit whose ability 1 heals the current unit by the ability's first variable and
 * shields the friendly UniterYoungAdult if that unit is on the board. The ability is blocked when
 * this unit is at full defence points and the Uniter is absent or already shielded. AutoTurn
 * weights the ability by the percentage of this unit's missing defence points, capped at 90.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class Unit_TheProtector : Unit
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
		battleManager.GetCurrentUnit().RecieveHeal(GetUnitInfo().Abilities[1].Variables[0].variable, battleManager.GetCurrentUnit());

		UnitOnBattleboard uniter = FindSpecificFriendlyCharacterOnBattleboard(CoreUnitIds.UniterYoungAdult);

		if(uniter != null)
		{
			uniter.IsShielded = true;
		}
	}

	protected override bool CheckAbilityInavailabilityOverride(int abilityIndex)
	{
		switch(abilityIndex)
		{
			case 0: return base.CheckAbilityInavailabilityOverride(abilityIndex);

			case 1:
				UnitOnBattleboard uniter = FindSpecificFriendlyCharacterOnBattleboard(CoreUnitIds.UniterYoungAdult);
				if(CurrentDefPoints == MaxDefPoints && uniter == null)
				{
					return true;
				}

				// If the Uniter is present and unshielded, the ability stays available even at
				// full defence points, because shielding it still has an effect.
				if(CurrentDefPoints == MaxDefPoints && uniter != null && uniter.IsShielded)
				{
					return true;
				}

				break;

			default: return false;
		}

		return false;
	}

	
	public override void AutoTurn()
	{
		int currentAbilityIndex = 1;
		// Example: 30 of 120 defence points gives 100 - 25 = 75; full points give 0; nearly empty
		// is capped at 90.
		if(CheckAbilityAvailability(currentAbilityIndex) && Leader.MakeProbabilityWeightedDecision(Math.Min(90, (int)(((float)100 - (float)CurrentDefPoints / (float)MaxDefPoints * (float)100)))))
		{
			battleManager.AutoTurn(currentAbilityIndex, battleManager.GetCurrentUnit());
		}
		else
		{
			base.AutoTurn();
		}
	}
}
