/// <summary>
/// Keys of in-game instructions: one for the first battle and one for the map.
/// </summary>
public enum E_IngameInstruction
{
    firstBattle,
    mapFirstMessage,
}
