/*
 * SaveGameDescriptor is what the save list works with: an archive path, its manifest if readable,
 * an availability state and optional screenshot bytes. Its display values are derived from the
 * manifest, with fallback values when the manifest is absent. SaveGameWritePayload is the detached
 * snapshot, session already serialized, that the save writer consumes.
 */
using System;

public sealed class SaveGameDescriptor
{
    public string ArchivePath { get; set; }
    public SaveGameManifest Manifest { get; set; }
    public SaveGameAvailabilityError Error { get; set; }
    public string ErrorDetails { get; set; }
    public byte[] ScreenshotBytes { get; set; }

    /// <summary>
    /// Only None is loadable; Checking means the mod check has not run yet.
    /// </summary>
    public bool IsLoadable => Error == SaveGameAvailabilityError.None;
    public bool IsChecking => Error == SaveGameAvailabilityError.Checking;
    public string SaveName => !string.IsNullOrWhiteSpace(Manifest?.saveName) ? Manifest.saveName : "Unknown Save";
    public string LastSaveGameVersion => Manifest?.lastSaveGameVersion;
    public System.Collections.Generic.IReadOnlyList<ActiveModReference>
        AdditionalContent => Manifest?.additionalContent ?? (System.Collections.Generic.IReadOnlyList<ActiveModReference>)System.Array.Empty<ActiveModReference>();
    public DateTime CreatedUtc => ParseDate(Manifest?.createdDateTime);
    public DateTime LastSavedUtc => ParseDate(Manifest?.lastSaveDateTime);

    private static DateTime ParseDate(string value)
    {
        // RoundtripKind keeps the UTC kind of dates written in round-trip ("O") form; a null or
        // unparsable value gives DateTime.MinValue.
        if (DateTime.TryParse(value, null, System.Globalization.DateTimeStyles.RoundtripKind, out DateTime result))
            return result;
        return DateTime.MinValue;
    }
}

public sealed class SaveGameWritePayload
{
    public string SaveId { get; set; }
    public string ArchivePath { get; set; }
    public string SaveName { get; set; }
    public string ProfileId { get; set; }
    public DateTime RequestedUtc { get; set; }
    public string LastSaveGameVersion { get; set; }
    public int SaveSchemaVersion { get; set; }
    public string SessionDataPath { get; set; }
    public string ScreenshotPath { get; set; }
    public System.Collections.Generic.List<ActiveModReference> AdditionalContent { get; set; }
    public string SessionJson { get; set; }
    public byte[] ScreenshotBytes { get; set; }
}
