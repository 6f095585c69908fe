/// <summary>
/// Who an ability's effect reaches: the chosen target, the caster, or allies or enemies.
/// </summary>
public enum AbilityEffectTarget
{
    SelectedAbilityTarget,
    Caster,
    AllAllies,
    RandomAllies,
    AllEnemies,
    RandomEnemies,
}
