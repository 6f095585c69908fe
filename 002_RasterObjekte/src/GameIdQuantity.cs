using System;

/// <summary>
/// A definition id with a count, e.g. how many units of one kind are needed.
/// </summary>
[Serializable]
public struct GameIdQuantity
{
    [GameIdPicker(typeof(UnitInfo))] public GameId id;
    public int quantity;
}
