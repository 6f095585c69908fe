/// <summary>
/// Effect kinds, with amount and activation text, that mod-defined abilities apply in battle.
/// </summary>
public enum ModAbilityEffectType
{
    DamageDefenseSingleEnemy,
    HealDefenseSingleAlly,
    ShieldSingleAlly,
    ShieldRandomAlly
}

public class ModRuntimeAbilityData
{
    public ModAbilityEffectType EffectType;
    public float Amount;
    public ModLocalizedString ActivationText;
}
