/*
 * Behaves exactly like Unit_TheUniterYA, inheriting its abilities and AutoTurn unchanged.
 */
using UnityEngine;

public class Unit_TheUniterTeen : Unit_TheUniterYA
{	
}
