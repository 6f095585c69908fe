/// <summary>
/// Tells whether a spawner is on the own side or the enemy's.
/// </summary>
public enum SpawnerSide
{
    Own,
    Enemy,
}
