using System.Collections.Generic;

public static class SaveCompatibilitySettings
{
    /// <summary>
    /// Raising this without adding the value to CompatibleSaveSchemaVersions makes new saves report
    /// VersionMismatch.
    /// </summary>
    public const int CurrentSaveSchemaVersion = 1;

    /// <summary>
    /// Valid save schema versions for this build. Keep the current version plus any older
    /// schema versions the code can still migrate or read. This is intentionally explicit so
    /// accepting a new schema cannot accidentally widen the set of legacy formats.
    /// </summary>
    public static readonly HashSet<int> CompatibleSaveSchemaVersions = new HashSet<int>
    {
        CurrentSaveSchemaVersion,
    };

    /// <summary>
    /// Optional raw Application.version strings that saves are known to be compatible with.
    /// Prefer formal/canonical versions where possible instead of commit-specific variants.
    /// </summary>
    public static readonly HashSet<string> CompatibleLastSaveGameVersions = new HashSet<string>
    {
        "0.6.0",
    };
}
