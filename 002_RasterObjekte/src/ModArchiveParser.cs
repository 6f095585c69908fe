/*
 * Opens a mod zip, hashes the whole file, and deserializes manifest.json with Newtonsoft.Json. It
 * then reads each listed character and banter file and checks that every asset path they name
 * exists as an archive entry. Parse drives this. ReadJson turns missing entries and JSON errors
 * into InvalidDataException. ValidateCharacterAssets, RequireLineAssets and RequireAsset walk the
 * definitions and stop at the first missing entry. ToDiscoveredMod copies a parsed package into a
 * DiscoveredMod, and ReadAsset pulls single files out by path. Every lookup goes through
 * NormalizeArchivePath, and each call opens and closes its own file stream, so no state is shared.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Security.Cryptography;
using System.Text;
using Newtonsoft.Json;

/// <summary>
/// Reads mod archives: a zip with manifest.json at its root, whose "characters" and "banters"
/// lists name JSON files inside the same archive. Paths inside the archive use "/" and are
/// relative to its root.
/// </summary>
public static class ModArchiveParser
{
    /// <summary>
    /// Looked up at the archive root only, so a manifest inside a subfolder is reported as missing.
    /// </summary>
    private const string ManifestPath = "manifest.json";

    /// <summary>
    /// Throws with a readable message when the archive, its manifest or a file it names is
    /// missing or malformed. With validateAssets false only the manifest is read, so a broken mod
    /// can still show its name.
    /// </summary>
    public static ParsedModPackage Parse(string archivePath, bool validateAssets = true)
    {
        // Checked before hashing, so a missing file gives FileNotFoundException instead of an
        // error from the hash or zip reader.
        if (string.IsNullOrEmpty(archivePath) || !File.Exists(archivePath))
            throw new FileNotFoundException("Mod archive not found.", archivePath);

        // The hash is taken in a separate read over the raw bytes, so any change to the archive,
        // even to unused entries, changes ContentHash.
        var package = new ParsedModPackage
        {
            ArchivePath = archivePath,
            ContentHash = ComputeSha256(archivePath)
        };

        // The using blocks close both streams even when a check below throws.
        using (FileStream fileStream = File.OpenRead(archivePath))
        using (ZipArchive archive = new ZipArchive(fileStream, ZipArchiveMode.Read))
        {
            package.Manifest = ReadJson<ModManifest>(archive, ManifestPath);
            // Manifest text that is empty or the literal null deserializes to null, and this
            // catches it before modId is read.
            if (package.Manifest == null)
                throw new InvalidDataException("manifest.json is empty.");
            if (string.IsNullOrWhiteSpace(package.Manifest.modId))
                throw new InvalidDataException("manifest.json has no modId.");

            // The package returns with Characters and Banters still empty, so ToDiscoveredMod on
            // it lists no characters.
            if (!validateAssets)
                return package;

            // Duplicates are detected only within this archive, not across different mods.
            var characterIds = new HashSet<string>();
            // A missing characters list counts as empty, and files are handled in list order, so
            // the first problem in that order is the one reported.
            foreach (string characterPath in package.Manifest.characters ?? new List<string>())
            {
                ModCharacterDefinition character = ReadJson<ModCharacterDefinition>(archive, characterPath);
                if (character == null || string.IsNullOrWhiteSpace(character.characterId))
                    throw new InvalidDataException($"Character file '{characterPath}' has no characterId.");
                // Add returns false for an id already seen: two files both declaring characterId
                // "knight" throw on the second.
                if (!characterIds.Add(character.characterId))
                    throw new InvalidDataException($"Character '{character.characterId}' is defined twice.");
                // Checked here because ValidateCharacterAssets reads character.sprites without a
                // null check.
                if (character.sprites == null)
                    throw new InvalidDataException($"Character '{character.characterId}' has no sprites.");

                // Throws when modId and characterId do not form a valid GameId.
                package.GetDefinitionId(character);
                // Any missing asset throws and aborts the whole parse, not just this character.
                ValidateCharacterAssets(archive, character);
                package.Characters.Add(character);
            }

            // Banters are read after all characters, and their ids are not checked for duplicates.
            foreach (string banterPath in package.Manifest.banters ?? new List<string>())
            {
                ModBanterDefinition banter = ReadJson<ModBanterDefinition>(archive, banterPath);
                if (banter == null || string.IsNullOrWhiteSpace(banter.banterId))
                    throw new InvalidDataException($"Banter file '{banterPath}' has no banterId.");
                // A banter without a lines list passes, but each audio path on its lines must
                // exist.
                if (banter.lines != null)
                {
                    foreach (ModBanterLineDefinition line in banter.lines)
                        RequireLineAssets(archive, line, $"banter '{banter.banterId}'");
                }
                package.Banters.Add(banter);
            }
        }

        return package;
    }

    public static DiscoveredMod ToDiscoveredMod(ParsedModPackage package)
    {
        // IsValid is always true here, and DisplayName falls back to modId when displayName is
        // null or empty, so modId "orcs" without a displayName shows as "orcs".
        var discoveredMod = new DiscoveredMod
        {
            ModId = package.Manifest.modId,
            DisplayName = string.IsNullOrEmpty(package.Manifest.displayName) ? package.Manifest.modId : package.Manifest.displayName,
            Version = package.Manifest.version,
            Author = package.Manifest.author,
            Description = package.Manifest.description,
            ArchivePath = package.ArchivePath,
            ContentHash = package.ContentHash,
            IsValid = true
        };
        // Only the ids are copied into the summary.
        foreach (ModCharacterDefinition character in package.Characters)
            discoveredMod.Characters.Add(new DiscoveredMod.DiscoveredModCharacter { CharacterId = character.characterId });
        return discoveredMod;
    }

    /// <summary>
    /// Returns null when the archive has no such entry.
    /// </summary>
    public static byte[] ReadAsset(string archivePath, string assetPath)
    {
        // An empty path returns null without opening the archive.
        if (string.IsNullOrEmpty(assetPath))
            return null;

        // Unlike Parse, this does not check that the archive exists first, and File.OpenRead
        // throws when it is absent.
        using (FileStream fileStream = File.OpenRead(archivePath))
        using (ZipArchive archive = new ZipArchive(fileStream, ZipArchiveMode.Read))
        {
            ZipArchiveEntry entry = archive.GetEntry(NormalizeArchivePath(assetPath));
            if (entry == null)
                return null;

            using (Stream stream = entry.Open())
            using (MemoryStream memoryStream = new MemoryStream())
            {
                // The entry is decompressed fully into memory and returned as one array.
                stream.CopyTo(memoryStream);
                return memoryStream.ToArray();
            }
        }
    }

    public static string ComputeSha256(string path)
    {
        using (FileStream fileStream = File.OpenRead(path))
        using (SHA256 sha256 = SHA256.Create())
        {
            // ComputeHash reads the stream to its end, and the 32 bytes become 64 hex characters,
            // so byte 0x0A gives "0a".
            byte[] hash = sha256.ComputeHash(fileStream);
            var builder = new StringBuilder(hash.Length * 2);
            foreach (byte value in hash)
                builder.Append(value.ToString("x2"));
            return builder.ToString();
        }
    }

    /// <summary>
    /// Missing entries and JSON errors both become InvalidDataException, naming the path as it was
    /// listed.
    /// </summary>
    private static T ReadJson<T>(ZipArchive archive, string entryPath)
    {
        // Reached only with the fixed manifest path or paths listed in the manifest, hence this
        // message.
        if (string.IsNullOrWhiteSpace(entryPath))
            throw new InvalidDataException("An empty file path is listed in manifest.json.");

        ZipArchiveEntry entry = archive.GetEntry(NormalizeArchivePath(entryPath));
        if (entry == null)
            throw new InvalidDataException($"'{entryPath}' is missing from the archive.");

        // Read as UTF-8, though this StreamReader constructor still honours a byte-order mark.
        using (Stream stream = entry.Open())
        using (StreamReader reader = new StreamReader(stream, Encoding.UTF8))
        {
            try
            {
                return JsonConvert.DeserializeObject<T>(reader.ReadToEnd());
            }
            catch (JsonException exception)
            {
                // Keeps the Newtonsoft message and adds which file failed.
                throw new InvalidDataException($"'{entryPath}' is not valid: {exception.Message}");
            }
        }
    }

    /// <summary>
    /// Each sprite path is checked only when given, so any of the four may be empty.
    /// </summary>
    private static void ValidateCharacterAssets(ZipArchive archive, ModCharacterDefinition character)
    {
        string context = $"character '{character.characterId}'";
        RequireAsset(archive, character.sprites.fullBodyMainArtwork, context);
        RequireAsset(archive, character.sprites.squareIcon, context);
        RequireAsset(archive, character.sprites.deathArt, context);
        RequireAsset(archive, character.sprites.battleArt, context);

        if (character.audio != null)
        {
            // Any of the three line lists may be null and is skipped.
            foreach (List<ModLocalizedLine> lines in new[] { character.audio.universal, character.audio.takingDamage, character.audio.receivingHealing })
            {
                if (lines == null) continue;
                foreach (ModLocalizedLine line in lines)
                    RequireLineAssets(archive, line, context);
            }
        }

        if (character.abilities != null)
        {
            foreach (ModAbilityDefinition ability in character.abilities)
            {
                // Null entries in abilities are skipped rather than rejected.
                if (ability == null) continue;
                RequireAsset(archive, ability.squareIcon, context);
                if (ability.audio == null) continue;
                foreach (ModLocalizedLine line in ability.audio)
                    RequireLineAssets(archive, line, context);
            }
        }
    }

    /// <summary>
    /// Shared by character and banter lines, and context names the owner in the error message.
    /// </summary>
    private static void RequireLineAssets(ZipArchive archive, ModLocalizedLine line, string context)
    {
        if (line?.audio == null)
            return;

        // Only the dictionary's path lists are used, not its keys, and every path in them must
        // exist.
        foreach (List<string> paths in line.audio.ToPathListDictionary().Values)
        {
            foreach (string path in paths)
                RequireAsset(archive, path, context);
        }
    }

    /// <summary>
    /// An empty path means the asset is not given, which is allowed.
    /// </summary>
    private static void RequireAsset(ZipArchive archive, string assetPath, string context)
    {
        if (string.IsNullOrEmpty(assetPath))
            return;

        // The normalized path is looked up, so Art\hero.png in a file matches the entry
        // Art/hero.png.
        if (archive.GetEntry(NormalizeArchivePath(assetPath)) == null)
            throw new InvalidDataException($"Asset '{assetPath}' of {context} is missing from the archive.");
    }

    private static string NormalizeArchivePath(string path)
    {
        // Turns backslashes into slashes and strips leading slashes, so \sprites\a.png becomes
        // sprites/a.png, but ".." segments and case are left unchanged.
        return path.Replace('\\', '/').TrimStart('/');
    }
}
