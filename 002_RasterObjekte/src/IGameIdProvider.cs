/// <summary>
/// Lets an object expose its GameId through a read-only Id property.
/// </summary>
public interface IGameIdProvider
{
    GameId Id { get; }
}
