/// <summary>
/// Why a save cannot be loaded; None means it can, Checking that the check is still running.
/// </summary>
public enum SaveGameAvailabilityError
{
    None,
    Checking,
    Unknown,
    VersionMismatch,
    AdditionalContentLost,
}
