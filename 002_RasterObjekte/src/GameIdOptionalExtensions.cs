/// <summary>
/// Convenience helpers for optional GameId references.
/// </summary>
public static class GameIdOptionalExtensions
{
    public static bool HasValidValue(this GameId? id)
    {
        return id.HasValue && id.Value.IsValid;
    }

    /// <summary>
    /// A present but invalid id becomes null, so callers only need to test HasValue.
    /// </summary>
    public static GameId? ValidOrNull(this GameId? id)
    {
        return HasValidValue(id) ? id : null;
    }
}
