/*
 * Subclass of Building that adds nothing and inherits all its behaviour.
 */
using UnityEngine;

public class BuildingChildWithDifferentLogic : Building
{

}
