/*
 * Unity event checker that keeps an inspector-set unit; its Check only runs the base Check.
 */
using UnityEngine;

public class ERASCharacterAppearanceEventChecker : ERASEventChecker
{
    [SerializeField]
    private UnitInfo characterToCheck;

    public override void Check()
    {
        base.Check();
    }
}
