/// <summary>
/// Enumerates unit kinds; None is zero and so the default, and reordering members changes every
/// later numeric value.
/// </summary>
public enum E_Unit
{
    None,
    TheUniterYA,
    TheUniterTeen,
    TheProtector,
    TheExplorer,
    TheConqueror,
    TheShadowLeader,
    AWarrior,
    AnEnhancedWarrior,
    AHorseman,
    ASecretPoliceAgent,
    TheLover,
    TheMinisterOfSecrets,
    TheAccomplice,
    TheAccompliceDefector,
    TheMerchant,
    TheWildboy,
    AWolf,
}
