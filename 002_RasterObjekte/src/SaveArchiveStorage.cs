/*
 * Stores game sessions as ZIP archives in a Saves folder, each holding manifest.json, the session
 * as type-tagged JSON and an optional screenshot. A save can be written at once or queued. Queued
 * payloads are keyed by save id, so a newer request for an id replaces one still waiting, and one
 * background task drains them until FlushPendingSaves sees no worker left and rethrows the last
 * failure. Listing reads only manifests into descriptors marked Checking, which
 * ValidateAdditionalContent and LoadScreenshotIntoDescriptor then finish. Loading checks every
 * $type name in the session JSON before deserializing it.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Text;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine;

public static class SaveArchiveStorage
{
    public const string SaveExtension = ".eorsave";
    private const string ManifestPath = "manifest.json";
    private const string DefaultSessionDataPath = "session/gameSession.json";
    private const string DefaultScreenshotPath = "media/screenshot.png";
    /// <summary>
    /// Set only through the test hooks below; when null or empty, saves go under
    /// Application.persistentDataPath.
    /// </summary>
    private static string persistentDataPathOverride;
    /// <summary>
    /// The running queue worker, or null once it has found the queue empty; read and written under
    /// SaveQueueLock.
    /// </summary>
    private static Task saveWorkerTask;
    private static string activeSaveId;
    /// <summary>
    /// Holds only the most recent failure from the worker; FlushPendingSaves reports and clears it.
    /// </summary>
    private static Exception lastSaveWorkerException;

    public static string PersistentDataPath =>
        string.IsNullOrEmpty(persistentDataPathOverride)
            ? Application.persistentDataPath
            : persistentDataPathOverride;
    public static string SavesFolderPath => Path.Combine(PersistentDataPath, "Saves");

    public static void OverridePersistentDataPathForTests(string path)
    {
        persistentDataPathOverride = path;
    }

    public static void ClearPersistentDataPathOverrideForTests()
    {
        persistentDataPathOverride = null;
    }

    public static void EnsureDirectories()
    {
        Directory.CreateDirectory(SavesFolderPath);
    }

    public static string NormalizeProfileId(string profileId)
    {
        // Blank or whitespace ids all become null, so "", "  " and null count as the same profile
        // when saves are matched.
        return !string.IsNullOrWhiteSpace(profileId) ? profileId : null;
    }

    public static string GetArchivePathForSaveId(string saveId)
    {
        // The save id is used directly as the file name; CreateSavePayload ensures it is a single
        // valid file name before it gets here.
        return Path.Combine(SavesFolderPath, saveId + SaveExtension);
    }

    public static SaveGameDescriptor SaveGameSession(
        GameSession session,
        string profileId,
        string screenshotBase64 = null)
    {
        SaveGameWritePayload payload = CreateSavePayload(session, profileId, screenshotBase64);
        WriteSavePayload(payload);
        // The descriptor is rebuilt from the archive just written, so it is already validated and
        // carries its screenshot.
        return CreateDescriptor(payload.ArchivePath);
    }

    public static SaveGameDescriptor QueueSaveGameSession(
        GameSession session,
        string profileId,
        string screenshotBase64 = null)
    {
        // The session is serialized here, on the caller's thread; only that snapshot is handed to
        // the worker.
        SaveGameWritePayload payload = CreateSavePayload(session, profileId, screenshotBase64);
        QueueSavePayload(payload);
        // The returned descriptor is built from the payload and marked loadable before the archive
        // exists on disk.
        return CreateQueuedDescriptor(payload);
    }

    public static void FlushPendingSaves()
    {
        // Waits repeatedly because a new worker may be started for saves queued during the wait;
        // the loop ends only when no worker is recorded.
        while (true)
        {
            Task taskToWait;
            lock (SaveQueueLock)
            {
                taskToWait = saveWorkerTask;
            }

            if (taskToWait == null)
                break;

            taskToWait.Wait();
        }

        // The failure is taken and cleared under the lock, so each stored failure is thrown once,
        // even if later queued saves succeeded.
        Exception workerException;
        lock (SaveQueueLock)
        {
            workerException = lastSaveWorkerException;
            lastSaveWorkerException = null;
        }

        if (workerException != null)
            throw new InvalidOperationException("A queued save failed.", workerException);
    }

    public static GameSession LoadGameSession(SaveGameDescriptor descriptor)
    {
        // Only descriptors whose Error is None are opened; Checking, mismatched or failed ones
        // yield null.
        if (descriptor == null || !descriptor.IsLoadable)
            return null;

        using (FileStream fileStream = File.OpenRead(descriptor.ArchivePath))
        using (ZipArchive archive = new ZipArchive(fileStream, ZipArchiveMode.Read))
        {
            // The entry path comes from the manifest and is normalized the same way it was when
            // written.
            ZipArchiveEntry sessionEntry = archive.GetEntry(NormalizeArchivePath(descriptor.Manifest.sessionDataPath));
            if (sessionEntry == null)
                throw new InvalidDataException(
                    "Save archive has no session data at '" + descriptor.Manifest.sessionDataPath + "'.");

            using (Stream stream = sessionEntry.Open())
            using (StreamReader reader = new StreamReader(stream, Encoding.UTF8))
                return DeserializeSession(reader.ReadToEnd());
        }
    }

    public static List<SaveGameDescriptor> GetManifestDescriptorsForProfile(string profileId)
    {
        EnsureDirectories();
        string normalizedProfileId = NormalizeProfileId(profileId);
        List<SaveGameDescriptor> descriptors = new List<SaveGameDescriptor>();

        // Only each archive's manifest is read here; no mod check or screenshot loading happens,
        // so compatible saves come back as Checking.
        foreach (string archivePath in Directory.EnumerateFiles(SavesFolderPath, "*" + SaveExtension))
        {
            SaveGameDescriptor descriptor = CreateManifestDescriptor(archivePath);
            string descriptorProfileId = NormalizeProfileId(descriptor.Manifest?.profileId);

            // A save whose manifest could not be read has no profile to compare, so it is listed
            // only for a blank profile id; otherwise ids must match exactly, case included.
            if (descriptor.Manifest == null
                ? normalizedProfileId == null
                : string.Equals(descriptorProfileId, normalizedProfileId, StringComparison.Ordinal))
                descriptors.Add(descriptor);
        }
        // Negating the comparison sorts newest first; a missing or unparsable date becomes
        // DateTime.MinValue and sorts last.
        descriptors.Sort((left, right) => -left.LastSavedUtc.CompareTo(right.LastSavedUtc));

        return descriptors;
    }

    public static List<SaveGameDescriptor> GetSaveDescriptorsForProfile(string profileId)
    {
        List<SaveGameDescriptor> descriptors = GetManifestDescriptorsForProfile(profileId);
        for (int index = 0; index < descriptors.Count; index++)
        {
            // Finishes each descriptor on this thread, so every Checking entry ends as None or
            // AdditionalContentLost.
            CompleteDescriptorAsyncOrCoroutineStep(descriptors[index]);
        }

        return descriptors;
    }

    /// <summary>
    /// Synchronous callers can use this to complete the same validation/media loading work that
    /// an async or coroutine-based caller performs one step at a time.
    /// </summary>
    public static void CompleteDescriptorAsyncOrCoroutineStep(SaveGameDescriptor descriptor)
    {
        // Validation runs first, but screenshot loading does not depend on its result, so
        // unloadable saves still get their preview bytes.
        ValidateAdditionalContent(descriptor);
        LoadScreenshotIntoDescriptor(descriptor);
    }

    public static void LoadScreenshotIntoDescriptor(SaveGameDescriptor descriptor)
    {
        // Bytes already present are kept; a queued descriptor carries the payload's screenshot and
        // needs no archive read.
        if (descriptor?.Manifest == null || descriptor.ScreenshotBytes != null)
            return;

        // A read failure, or a manifest without a screenshot path, leaves ScreenshotBytes null, so
        // a later call will try again.
        descriptor.ScreenshotBytes = TryReadEntryBytes(
            descriptor.ArchivePath,
            descriptor.Manifest.screenshotPath);
    }

    public static void ValidateAdditionalContent(SaveGameDescriptor descriptor)
    {
        if (descriptor == null)
            return;

        // Checks run in order and the first failure decides Error: unreadable manifest, then
        // version, then each referenced mod in turn.
        if (descriptor.Manifest == null)
        {
            descriptor.Error = SaveGameAvailabilityError.Unknown;
            return;
        }

        if (!IsCompatibleManifest(descriptor.Manifest))
        {
            descriptor.Error = SaveGameAvailabilityError.VersionMismatch;
            // The detail is the game version the save was written with.
            descriptor.ErrorDetails = descriptor.Manifest.lastSaveGameVersion;
            return;
        }

        if (descriptor.Manifest.additionalContent != null)
        {
            foreach (ActiveModReference modReference in descriptor.Manifest.additionalContent)
            {
                // Only whether the mod resolves is used; the resolved archive itself is discarded.
                if (!ModManager.TryResolveActiveModArchive(modReference, out _, out string error))
                {
                    descriptor.Error = SaveGameAvailabilityError.AdditionalContentLost;
                    descriptor.ErrorDetails = error;
                    return;
                }
            }
        }

        // Reaching here clears any earlier state, Checking included.
        descriptor.Error = SaveGameAvailabilityError.None;
        descriptor.ErrorDetails = null;
    }

    public static List<string> GetReferencedCachedModArchivePaths()
    {
        EnsureDirectories();

        // Paths are compared ignoring case, so two saves naming the same cached archive in
        // different case yield one entry.
        HashSet<string> paths = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
        foreach (string archivePath in Directory.EnumerateFiles(SavesFolderPath, "*" + SaveExtension))
        {
            // Archives without a readable manifest or without mods add nothing.
            SaveGameManifest manifest = TryReadManifest(archivePath);
            if (manifest?.additionalContent == null)
                continue;

            foreach (ActiveModReference modReference in manifest.additionalContent)
            {
                if (!string.IsNullOrEmpty(modReference?.cachedArchivePath))
                    paths.Add(modReference.cachedArchivePath);
            }
        }

        return new List<string>(paths);
    }

    public static void RenameSave(SaveGameDescriptor descriptor, string newName)
    {
        if (descriptor?.Manifest == null || string.IsNullOrWhiteSpace(newName))
            return;

        // The entry path is taken before the manifest changes; the in-memory descriptor keeps the
        // new name even if the archive update below throws.
        string sessionEntryPath = NormalizeArchivePath(descriptor.Manifest.sessionDataPath);
        descriptor.Manifest.saveName = newName;

        using (FileStream fileStream = File.Open(descriptor.ArchivePath, FileMode.Open, FileAccess.ReadWrite))
        using (ZipArchive archive = new ZipArchive(fileStream, ZipArchiveMode.Update))
        {
            // Update mode allows rewriting inside the existing archive: an entry is replaced by
            // deleting it and creating a new one at the same path.
            ZipArchiveEntry sessionEntry = archive.GetEntry(sessionEntryPath);
            if (sessionEntry != null)
            {
                GameSession session;
                using (Stream stream = sessionEntry.Open())
                using (StreamReader reader = new StreamReader(stream, Encoding.UTF8))
                    session = DeserializeSession(reader.ReadToEnd());

                // If the session entry is missing or deserializes to null, only the name in the
                // manifest changes.
                if (session != null)
                {
                    session.SessionName = newName;
                    sessionEntry.Delete();
                    // Serialized with the same type-name settings as a normal save, so loading
                    // still finds the $type tags it checks.
                    WriteTextEntry(
                        archive,
                        sessionEntryPath,
                        JsonConvert.SerializeObject(session, Formatting.Indented, JsonSettings));
                }
            }

            // The manifest is written without JsonSettings, like every manifest here, so it
            // carries no $type tags.
            archive.GetEntry(ManifestPath)?.Delete();
            WriteTextEntry(
                archive,
                ManifestPath,
                JsonConvert.SerializeObject(descriptor.Manifest, Formatting.Indented));
        }
    }

    public static void DeleteSave(SaveGameDescriptor descriptor)
    {
        // A descriptor without a path, or whose file is already gone, is ignored.
        if (descriptor == null || string.IsNullOrEmpty(descriptor.ArchivePath))
            return;

        if (File.Exists(descriptor.ArchivePath))
            File.Delete(descriptor.ArchivePath);
    }

    /// <summary>
    /// Used after a synchronous save: unlike CreateManifestDescriptor, it also checks mods and
    /// loads the screenshot.
    /// </summary>
    private static SaveGameDescriptor CreateDescriptor(string archivePath)
    {
        try
        {
            SaveGameManifest manifest = TryReadManifest(archivePath);
            if (manifest == null)
            {
                return new SaveGameDescriptor
                {
                    ArchivePath = archivePath,
                    Error = SaveGameAvailabilityError.Unknown,
                    ErrorDetails = "Save manifest is missing or unreadable.",
                };
            }

            return CreateDescriptor(archivePath, manifest);
        }
        catch (Exception exception)
        {
            // An archive that throws while being read, such as a damaged ZIP, still yields a
            // descriptor, with the exception message as its detail.
            return new SaveGameDescriptor
            {
                ArchivePath = archivePath,
                Error = SaveGameAvailabilityError.Unknown,
                ErrorDetails = exception.Message,
            };
        }
    }

    private static SaveGameDescriptor CreateDescriptor(string archivePath, SaveGameManifest manifest)
    {
        SaveGameDescriptor descriptor = CreateManifestDescriptor(archivePath, manifest);
        CompleteDescriptorAsyncOrCoroutineStep(descriptor);
        return descriptor;
    }

    /// <summary>
    /// Same fallbacks as CreateDescriptor, but it stops after the version check and leaves the mod
    /// check and screenshot for later.
    /// </summary>
    private static SaveGameDescriptor CreateManifestDescriptor(string archivePath)
    {
        try
        {
            SaveGameManifest manifest = TryReadManifest(archivePath);
            if (manifest == null)
            {
                return new SaveGameDescriptor
                {
                    ArchivePath = archivePath,
                    Error = SaveGameAvailabilityError.Unknown,
                    ErrorDetails = "Save manifest is missing or unreadable.",
                };
            }

            return CreateManifestDescriptor(archivePath, manifest);
        }
        catch (Exception exception)
        {
            return new SaveGameDescriptor
            {
                ArchivePath = archivePath,
                Error = SaveGameAvailabilityError.Unknown,
                ErrorDetails = exception.Message,
            };
        }
    }

    private static SaveGameDescriptor CreateManifestDescriptor(
        string archivePath,
        SaveGameManifest manifest)
    {
        SaveGameDescriptor descriptor = new SaveGameDescriptor
        {
            ArchivePath = archivePath,
            Manifest = manifest,
        };

        // Only the version is checked here; a compatible save stays Checking until
        // ValidateAdditionalContent runs.
        if (!IsCompatibleManifest(manifest))
        {
            descriptor.Error = SaveGameAvailabilityError.VersionMismatch;
            descriptor.ErrorDetails = manifest.lastSaveGameVersion;
        }
        else
        {
            descriptor.Error = SaveGameAvailabilityError.Checking;
        }

        return descriptor;
    }

    private static SaveGameManifest TryReadManifest(string archivePath)
    {
        // A missing file or missing manifest entry gives null, while a damaged ZIP or invalid
        // manifest JSON throws and is left to the caller.
        if (string.IsNullOrEmpty(archivePath) || !File.Exists(archivePath))
            return null;

        using (FileStream fileStream = File.OpenRead(archivePath))
        using (ZipArchive archive = new ZipArchive(fileStream, ZipArchiveMode.Read))
        {
            // This is deliberately a random-access directory read rather than a streaming read:
            // a valid save has manifest.json as its first stored entry, but continuing to read
            // the ZIP stream after that entry would otherwise decompress the whole session JSON
            // only to fail validation for lightweight metadata rebuilds.
            ZipArchiveEntry manifestEntry = archive.GetEntry(ManifestPath);
            if (manifestEntry == null)
                return null;

            using (Stream stream = manifestEntry.Open())
            using (StreamReader reader = new StreamReader(stream, Encoding.UTF8))
                return JsonConvert.DeserializeObject<SaveGameManifest>(reader.ReadToEnd());
        }
    }

    private static byte[] TryReadEntryBytes(string archivePath, string entryPath)
    {
        // Any missing input, missing entry or read error gives null instead of an exception.
        if (string.IsNullOrEmpty(archivePath)
            || string.IsNullOrEmpty(entryPath)
            || !File.Exists(archivePath))
        {
            return null;
        }

        try
        {
            using (FileStream fileStream = File.OpenRead(archivePath))
            using (ZipArchive archive = new ZipArchive(fileStream, ZipArchiveMode.Read))
            {
                ZipArchiveEntry entry = archive.GetEntry(NormalizeArchivePath(entryPath));
                if (entry == null)
                    return null;

                using (Stream stream = entry.Open())
                using (MemoryStream memoryStream = new MemoryStream())
                {
                    stream.CopyTo(memoryStream);
                    return memoryStream.ToArray();
                }
            }
        }
        catch
        {
            return null;
        }
    }

    private static void WriteTextEntry(ZipArchive archive, string entryPath, string text)
    {
        // A null text is written as an empty entry.
        byte[] bytes = Encoding.UTF8.GetBytes(text ?? string.Empty);
        WriteBytesEntry(archive, entryPath, bytes);
    }

    private static void WriteBytesEntry(ZipArchive archive, string entryPath, byte[] bytes)
    {
        // Paths are normalized on write and read alike, so manifest paths with backslashes or a
        // leading slash still find their entry.
        ZipArchiveEntry entry = archive.CreateEntry(
            NormalizeArchivePath(entryPath),
            CompressionLevel.Fastest);
        using (Stream stream = entry.Open())
            stream.Write(bytes, 0, bytes.Length);
    }

    private static SaveGameWritePayload CreateSavePayload(
        GameSession session,
        string profileId,
        string screenshotBase64)
    {
        // A null session throws at once, on the caller's thread, even for a queued save.
        if (session == null)
            throw new ArgumentNullException(nameof(session));

        EnsureDirectories();
        // An id that is blank or holds a character invalid in a file name is replaced by a fresh
        // GUID in 32-digit hex form. Both slashes are checked explicitly because the
        // invalid-character list differs by platform. The new id is written back to the session,
        // so later saves of it reuse the same archive.
        if (string.IsNullOrWhiteSpace(session.SessionId)
            || session.SessionId.IndexOfAny(Path.GetInvalidFileNameChars()) >= 0
            || session.SessionId.IndexOfAny(new[] { '/', '\\' }) >= 0)
            session.SessionId = Guid.NewGuid().ToString("N");

        // Everything the writer needs is copied into the payload: the mod list is cloned, the
        // screenshot decoded, and the time of the request, not of the write, becomes the save
        // time.
        return new SaveGameWritePayload
        {
            SaveId = session.SessionId,
            ArchivePath = GetArchivePathForSaveId(session.SessionId),
            SaveName = session.SessionName,
            ProfileId = NormalizeProfileId(profileId),
            RequestedUtc = DateTime.UtcNow,
            LastSaveGameVersion = Application.version,
            SaveSchemaVersion = SaveCompatibilitySettings.CurrentSaveSchemaVersion,
            SessionDataPath = DefaultSessionDataPath,
            ScreenshotPath = DefaultScreenshotPath,
            AdditionalContent = CloneActiveMods(session.ActiveMods),
            // Serialize synchronously before returning. The live GameSession can keep changing
            // after the caller returns, so the queued worker must never inspect the object itself.
            SessionJson = JsonConvert.SerializeObject(
                session,
                Formatting.Indented,
                JsonSettings),
            ScreenshotBytes = TryDecodeBase64(screenshotBase64),
        };
    }

    private static SaveGameDescriptor CreateQueuedDescriptor(SaveGameWritePayload payload)
    {
        // Mirrors the manifest WriteSavePayload builds, except that createdDateTime here is always
        // the request time, even when an older archive exists.
        SaveGameManifest manifest = new SaveGameManifest
        {
            saveId = payload.SaveId,
            saveName = payload.SaveName,
            profileId = payload.ProfileId,
            createdDateTime = payload.RequestedUtc.ToString("O"),
            lastSaveDateTime = payload.RequestedUtc.ToString("O"),
            lastSaveGameVersion = payload.LastSaveGameVersion,
            saveSchemaVersion = payload.SaveSchemaVersion,
            sessionDataPath = payload.SessionDataPath,
            screenshotPath = payload.ScreenshotBytes != null ? payload.ScreenshotPath : null,
            additionalContent = CloneActiveMods(payload.AdditionalContent),
        };

        // Marked None without any version or mod check.
        return new SaveGameDescriptor
        {
            ArchivePath = payload.ArchivePath,
            Manifest = manifest,
            ScreenshotBytes = payload.ScreenshotBytes,
            Error = SaveGameAvailabilityError.None,
        };
    }

    private static void QueueSavePayload(SaveGameWritePayload payload)
    {
        lock (SaveQueueLock)
        {
            // An id already waiting keeps its place and only its payload is replaced. Example:
            // queueing A, B, then A again before the worker takes A writes A once with the second
            // payload, then B.
            if (!PendingSavePayloads.ContainsKey(payload.SaveId))
                PendingSaveIds.Enqueue(payload.SaveId);
            PendingSavePayloads[payload.SaveId] = payload;

            // A worker is started only when none is running; a running worker picks up the new id
            // from the shared queue.
            if (saveWorkerTask == null || saveWorkerTask.IsCompleted)
                saveWorkerTask = Task.Run(ProcessSaveQueue);
        }
    }

    private static void ProcessSaveQueue()
    {
        while (true)
        {
            SaveGameWritePayload payload;
            lock (SaveQueueLock)
            {
                // The worker clears its own task reference under the same lock queueing uses, so
                // any payload queued after this point starts a new worker.
                if (PendingSaveIds.Count == 0)
                {
                    activeSaveId = null;
                    saveWorkerTask = null;
                    return;
                }

                string saveId = PendingSaveIds.Dequeue();
                if (!PendingSavePayloads.TryGetValue(saveId, out payload))
                    continue;

                // The payload leaves the dictionary before it is written, so a new request for the
                // same id during the write is queued again, not merged.
                PendingSavePayloads.Remove(saveId);
                activeSaveId = saveId;
            }

            try
            {
                WriteSavePayload(payload);
            }
            catch (Exception exception)
            {
                // The failure is recorded and the loop moves on to the next save.
                lock (SaveQueueLock)
                    lastSaveWorkerException = exception;
            }
            finally
            {
                lock (SaveQueueLock)
                {
                    if (activeSaveId == payload.SaveId)
                        activeSaveId = null;
                }
            }
        }
    }

    private static void WriteSavePayload(SaveGameWritePayload payload)
    {
        if (payload == null)
            throw new ArgumentNullException(nameof(payload));

        // These throws become, on the worker, the failure FlushPendingSaves reports.
        if (string.IsNullOrWhiteSpace(payload.ArchivePath))
            throw new InvalidOperationException("Queued save payload has no archive path.");

        string archiveDirectoryPath = Path.GetDirectoryName(payload.ArchivePath);
        if (string.IsNullOrWhiteSpace(archiveDirectoryPath))
        {
            throw new InvalidOperationException(
                "Queued save archive path has no directory: '" + payload.ArchivePath + "'.");
        }

        Directory.CreateDirectory(archiveDirectoryPath);
        SaveGameManifest existingManifest = null;
        // A damaged archive or invalid manifest JSON only means nothing is kept: the save
        // overwrites it with a fresh creation time and no carried-over screenshot.
        try
        {
            existingManifest = TryReadManifest(payload.ArchivePath);
        }
        catch (InvalidDataException)
        {
        }
        catch (JsonException)
        {
        }
        // When this save brings no screenshot, the existing archive's one is carried over; for
        // example, saving without a capture keeps the previous preview.
        byte[] screenshotBytes = payload.ScreenshotBytes
            ?? TryReadEntryBytes(payload.ArchivePath, existingManifest?.screenshotPath);

        SaveGameManifest manifest = new SaveGameManifest
        {
            saveId = payload.SaveId,
            saveName = payload.SaveName,
            profileId = payload.ProfileId,
            createdDateTime = string.IsNullOrEmpty(existingManifest?.createdDateTime)
                ? payload.RequestedUtc.ToString("O")
                : existingManifest.createdDateTime,
            lastSaveDateTime = payload.RequestedUtc.ToString("O"),
            lastSaveGameVersion = payload.LastSaveGameVersion,
            saveSchemaVersion = payload.SaveSchemaVersion,
            sessionDataPath = payload.SessionDataPath,
            screenshotPath = screenshotBytes != null ? payload.ScreenshotPath : null,
            additionalContent = CloneActiveMods(payload.AdditionalContent),
        };

        // The archive is built under a .tmp name and moved over the real path only once complete,
        // so an exception while writing leaves the previous archive as it was.
        string temporaryPath = payload.ArchivePath + ".tmp";
        if (File.Exists(temporaryPath))
            File.Delete(temporaryPath);

        using (FileStream archiveStream = File.Create(temporaryPath))
        using (ZipArchive archive = new ZipArchive(archiveStream, ZipArchiveMode.Create))
        {
            // manifest.json is created first, making it the archive's first entry.
            WriteTextEntry(
                archive,
                ManifestPath,
                JsonConvert.SerializeObject(manifest, Formatting.Indented));
            WriteTextEntry(
                archive,
                manifest.sessionDataPath,
                payload.SessionJson);

            if (screenshotBytes != null)
            {
                WriteBytesEntry(
                    archive,
                    manifest.screenshotPath,
                    screenshotBytes);
            }
        }

        if (File.Exists(payload.ArchivePath))
        {
            try
            {
                // Passing null keeps no backup copy of the replaced archive.
                File.Replace(temporaryPath, payload.ArchivePath, null);
            }
            catch
            {
                File.Delete(payload.ArchivePath);
                File.Move(temporaryPath, payload.ArchivePath);
            }
        }
        else
        {
            File.Move(temporaryPath, payload.ArchivePath);
        }
    }

    private static bool IsCompatibleManifest(SaveGameManifest manifest)
    {
        // All three must hold; with the current settings only schema 1 saves written by version
        // 0.6.0 pass, and a blank version never does.
        return manifest != null
            && SaveCompatibilitySettings.CompatibleSaveSchemaVersions.Contains(manifest.saveSchemaVersion)
            && !string.IsNullOrEmpty(manifest.lastSaveGameVersion)
            && SaveCompatibilitySettings.CompatibleLastSaveGameVersions.Contains(
                manifest.lastSaveGameVersion);
    }

    private static byte[] TryDecodeBase64(string base64)
    {
        // Blank or malformed text gives null, which the writer treats as no screenshot.
        if (string.IsNullOrWhiteSpace(base64))
            return null;

        try
        {
            return Convert.FromBase64String(base64);
        }
        catch
        {
            return null;
        }
    }

    private static GameSession DeserializeSession(string json)
    {
        // Duplicate property names make parsing throw, so each object has at most one $type to
        // check. A scalar JSON value is not a container and skips the scan.
        if (JToken.Parse(
                json,
                new JsonLoadSettings { DuplicatePropertyNameHandling = DuplicatePropertyNameHandling.Error })
            is JContainer container)
        {
            // Every $type anywhere in the tree is checked; a name that cannot be resolved gives a
            // null type and is rejected like a disallowed one. Deserialization with
            // TypeNameHandling.All runs only after the whole scan passes.
            foreach (JToken token in container.DescendantsAndSelf())
            {
                if (token is JProperty property
                    && property.Name == "$type"
                    && !IsSessionType(Type.GetType(property.Value.ToString(), false)))
                {
                    throw new InvalidDataException(
                        "Save session data references unsupported type '" + property.Value + "'.");
                }
            }
        }

        return JsonConvert.DeserializeObject<GameSession>(json, JsonSettings);
    }

    /// <summary>
    /// Accepts a type only if it and every type inside it pass: arrays by element type, generics by
    /// every argument and then by definition. Example: List&lt;string&gt; passes because string is
    /// allowed and List&lt;&gt; is in System.Collections.Generic; Dictionary&lt;string, object&gt;
    /// fails on object. Other types pass if they are value types, string, or defined in
    /// GameSession's assembly.
    /// </summary>
    internal static bool IsSessionType(Type type)
    {
        if (type == null)
            return false;
        if (type.IsArray)
            return IsSessionType(type.GetElementType());
        if (type.IsGenericType)
        {
            foreach (Type argument in type.GetGenericArguments())
            {
                if (!IsSessionType(argument))
                    return false;
            }

            type = type.GetGenericTypeDefinition();
            if (type.Namespace == "System.Collections.Generic")
                return true;
        }

        return type.Assembly == typeof(GameSession).Assembly
            || type.IsValueType
            || type == typeof(string);
    }

    private static string NormalizeArchivePath(string path)
    {
        // Backslashes become forward slashes and leading slashes are dropped; for example
        // \media\shot.png becomes media/shot.png.
        return path.Replace('\\', '/').TrimStart('/');
    }

    /// <summary>
    /// Deep copy: references and their character id lists are new objects, null entries are
    /// dropped, and a null list or null id list becomes empty.
    /// </summary>
    private static List<ActiveModReference> CloneActiveMods(List<ActiveModReference> activeMods)
    {
        List<ActiveModReference> clone = new List<ActiveModReference>();
        if (activeMods == null)
            return clone;

        foreach (ActiveModReference reference in activeMods)
        {
            if (reference == null)
                continue;

            clone.Add(new ActiveModReference
            {
                modId = reference.modId,
                displayName = reference.displayName,
                version = reference.version,
                contentHash = reference.contentHash,
                sourceArchivePath = reference.sourceArchivePath,
                cachedArchivePath = reference.cachedArchivePath,
                activeCharacterIds = reference.activeCharacterIds == null
                    ? new List<string>()
                    : new List<string>(reference.activeCharacterIds),
            });
        }

        return clone;
    }

    /// <summary>
    /// Writes $type names into the session JSON; used for session data only, never for manifests.
    /// </summary>
    private static readonly JsonSerializerSettings JsonSettings = new JsonSerializerSettings
    {
        TypeNameHandling = TypeNameHandling.All,
    };
    /// <summary>
    /// Guards saveWorkerTask, activeSaveId, lastSaveWorkerException and both pending collections.
    /// </summary>
    private static readonly object SaveQueueLock = new object();
    private static readonly Dictionary<string, SaveGameWritePayload> PendingSavePayloads =
        new Dictionary<string, SaveGameWritePayload>();
    /// <summary>
    /// Holds each pending id at most once, in first-queued order, while the dictionary holds that
    /// id's latest payload.
    /// </summary>
    private static readonly Queue<string> PendingSaveIds = new Queue<string>();
}
