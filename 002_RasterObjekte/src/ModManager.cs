/*
 * Scans a Mods folder under the persistent data path for archives and checks each one's manifest
 * and game-version range. The mods picked for the next new session become ActiveModReference
 * entries on a GameSession, each pinned to a copy in ModCache that is named by its content hash.
 * When a session is registered, each active archive is located again: the cache first, then the
 * original file, then any installed archive with the same hash. It is then parsed, and its
 * characters are turned into runtime unit infos with localized text, sprites, audio and abilities.
 * Banters are built only after every package's characters exist. Two static collections carry
 * state between calls: the selection for the next new session and the map of registered characters
 * that the appearance methods read.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using DG.Tweening;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Discovers and registers recognized mod packages.
/// Mods folder: Application.persistentDataPath + "/Mods/"
/// </summary>
public static class ModManager
{
    /// <summary>
    /// Both folder names are joined under PersistentDataPath, so a test override moves Mods and
    /// ModCache together.
    /// </summary>
    private const string ModsFolderName = "Mods";
    private const string ModCacheFolderName = "ModCache";
    /// <summary>
    /// Table name used both for every entry written through ModLocalization and for every
    /// ModLocalizedString created here; lookups only find text when the two match.
    /// </summary>
    private const string ModsTableName = "mods";
    /// <summary>
    /// Used as the main-art head pivot whenever a character's sprites define no mainArtHeadPivot.
    /// </summary>
    private static readonly Vector2 DefaultMainArtHeadPivot = new Vector2(0.5f, 0.75f);
    /// <summary>
    /// Filled by the mod menu setters and read by AttachSelectedModsToNewSession; attaching does
    /// not clear it, so the same selection applies to later new sessions until changed.
    /// </summary>
    private static readonly List<string> selectedModIdsForNextNewSession = new();
    /// <summary>
    /// Cleared and refilled by RegisterActiveModsForSession through RegisterCharacter;
    /// ApplyNewSessionModAppearances iterates it, so it only sees characters after registration has
    /// run.
    /// </summary>
    private static readonly Dictionary<GameId, RegisteredModCharacter> activeCharactersByDefinitionId = new();
    /// <summary>
    /// A null or empty value means Application.persistentDataPath is used.
    /// </summary>
    private static string persistentDataPathOverride;
    public static string ModsFolderPath => Path.Combine(PersistentDataPath, ModsFolderName);
    private static string ModCacheFolderPath => Path.Combine(PersistentDataPath, ModCacheFolderName);
    private static string PersistentDataPath => string.IsNullOrEmpty(persistentDataPathOverride)
        ? Application.persistentDataPath
        : persistentDataPathOverride;

    public static void OverridePersistentDataPathForTests(string path)
    {
        persistentDataPathOverride = path;
    }

    public static void ClearPersistentDataPathOverrideForTests()
    {
        persistentDataPathOverride = null;
    }

    /// <summary>
    /// Replaces the whole selection. A null argument leaves it empty, blank or whitespace IDs are
    /// dropped, and duplicates in the input are kept as given.
    /// </summary>
    public static void SetSelectedModsForNextNewSession(IEnumerable<string> modIds)
    {
        selectedModIdsForNextNewSession.Clear();
        if (modIds == null)
            return;

        selectedModIdsForNextNewSession.AddRange(modIds.Where(item => !string.IsNullOrWhiteSpace(item)));
    }
    /// <summary>
    /// Returns a copy, so callers cannot change the stored selection through the result.
    /// </summary>
    public static List<string> GetSelectedModsForNextNewSession()
    {
        return new List<string>(selectedModIdsForNextNewSession);
    }

    /// <summary>
    /// Blank IDs are ignored. Selecting adds an ID at most once, while deselecting removes every
    /// occurrence, including duplicates added through SetSelectedModsForNextNewSession.
    /// </summary>
    public static void SetModSelectedForNextNewSession(string modId, bool isSelected)
    {
        if (string.IsNullOrWhiteSpace(modId))
            return;

        if (isSelected)
        {
            if (!selectedModIdsForNextNewSession.Contains(modId))
                selectedModIdsForNextNewSession.Add(modId);
        }
        else
        {
            selectedModIdsForNextNewSession.RemoveAll(item => item == modId);
        }
    }

    /// <summary>
    /// Builds the list the mod menu shows. Every non-.meta file in Mods yields exactly one entry,
    /// even when it fails to parse or is incompatible, because DiscoverModForSelection converts
    /// failures into entries flagged IsValid false with an ErrorMessage. The Mods folder is created
    /// if absent, and the result is sorted by DisplayName, ignoring case.
    /// </summary>
    public static List<DiscoveredMod> DiscoverModsForSelection()
    {
        Directory.CreateDirectory(ModsFolderPath);
        var discoveredMods = new List<DiscoveredMod>();
        string[] filePaths = Directory.EnumerateFiles(ModsFolderPath).ToArray();
        foreach (string archivePath in filePaths)
        {
            // Only the .meta extension is excluded; any other file, whatever its extension, is
            // handed to the parser as an archive candidate.
            if (archivePath.EndsWith(".meta", StringComparison.OrdinalIgnoreCase))
                continue;

            discoveredMods.Add(DiscoverModForSelection(archivePath));
        }

        discoveredMods.Sort((x, y) => string.Compare(x.DisplayName, y.DisplayName, StringComparison.OrdinalIgnoreCase));
        return discoveredMods;
    }

    /// <summary>
    /// Unlike DiscoverModsForSelection, returns only archives that parse and pass both the manifest
    /// and game-version checks. Every failure is logged and dropped, so this list is what sessions
    /// may activate.
    /// </summary>
    public static List<DiscoveredMod> DiscoverAvailableMods()
    {
        Directory.CreateDirectory(ModsFolderPath);

        var discoveredMods = new List<DiscoveredMod>();
        foreach (string archivePath in Directory.EnumerateFiles(ModsFolderPath))
        {
            if (archivePath.EndsWith(".meta", StringComparison.OrdinalIgnoreCase))
                continue;

            // Catching per archive lets one unreadable file be skipped without stopping the scan
            // of the rest.
            try
            {
                var package = ModArchiveParser.Parse(archivePath);
                if (!IsManifestVersionSupported(package.Manifest, out string manifestVersionError))
                {
                    Debug.LogWarning($"Skipping mod archive '{archivePath}': {manifestVersionError}");
                    continue;
                }

                if (!IsGameVersionSupported(package.Manifest.gameVersion, out string gameVersionError))
                {
                    Debug.LogWarning($"Skipping mod archive '{archivePath}': {gameVersionError}");
                    continue;
                }

                discoveredMods.Add(ModArchiveParser.ToDiscoveredMod(package));
            }
            catch (Exception exception)
            {
                Debug.LogWarning($"Skipping unrecognized mod archive '{archivePath}': {exception.Message}");
            }
        }

        return discoveredMods;
    }

    /// <summary>
    /// Rebuilds ActiveMods and ModCharacterAppearanceStates from scratch, discarding whatever the
    /// session held before. Mods are rediscovered here rather than taken from the menu list, so a
    /// selected ID whose archive has since disappeared or become invalid is left out without an
    /// error. Each chosen mod is copied into ModCache, and its reference stores both paths and the
    /// content hash that later verifies them.
    /// </summary>
    public static void AttachSelectedModsToNewSession(GameSession session)
    {
        // A missing session ID is filled with a new GUID in "N" format, 32 hex digits without
        // hyphens.
        if (string.IsNullOrEmpty(session.SessionId))
            session.SessionId = Guid.NewGuid().ToString("N");

        session.ActiveMods = new List<ActiveModReference>();
        session.ModCharacterAppearanceStates = new List<ModCharacterAppearanceState>();
        // Filtering is by ModId, so if two valid archives share a selected ID, both are activated.
        var selectedModIds = new HashSet<string>(selectedModIdsForNextNewSession);
        List<DiscoveredMod> selectedMods = DiscoverAvailableMods()
        .Where(item => selectedModIds.Contains(item.ModId))
        .ToList();
        Debug.Log($"Activated {selectedMods.Count} selected mod archive(s) for this session.");
        foreach (DiscoveredMod discoveredMod in selectedMods)
        {
            // Returns null when the hash or source path is empty, leaving only the source path for
            // later recovery. An IO error during the copy is not caught here and propagates to the
            // caller.
            string cachedArchivePath = GetOrCreateCachedArchive(discoveredMod);
            session.ActiveMods.Add(new ActiveModReference
            {
                modId = discoveredMod.ModId,
                displayName = discoveredMod.DisplayName,
                version = discoveredMod.Version,
                contentHash = discoveredMod.ContentHash,
                sourceArchivePath = discoveredMod.ArchivePath,
                cachedArchivePath = cachedArchivePath,
                activeCharacterIds = discoveredMod.Characters.Select(item => item.CharacterId).ToList()
            });
            Debug.Log($"Activated recognized mod '{discoveredMod.ModId}' ({discoveredMod.DisplayName}) with {discoveredMod.Characters.Count} character(s).");
        }
    }

    /// <summary>
    /// Does not throw. It tries a full parse first. If that fails, it retries without asset
    /// validation to recover manifest metadata. If the manifest cannot be read either, it builds an
    /// entry from the file name. Entries from the fallback paths always have IsValid false.
    /// </summary>
    private static DiscoveredMod DiscoverModForSelection(string archivePath)
    {
        try
        {
            var package = ModArchiveParser.Parse(archivePath);
            // Converted before the version checks so that an incompatible mod still shows its full
            // metadata in the menu, just flagged invalid.
            var discoveredMod = ModArchiveParser.ToDiscoveredMod(package);
            // The manifest version error takes precedence; the game version is checked only when
            // the manifest version passes.
            if (!IsManifestVersionSupported(package.Manifest, out string manifestVersionError))
            {
                discoveredMod.IsValid = false;
                discoveredMod.ErrorMessage = manifestVersionError;
            }
            else if (!IsGameVersionSupported(package.Manifest.gameVersion, out string gameVersionError))
            {
                discoveredMod.IsValid = false;
                discoveredMod.ErrorMessage = gameVersionError;
            }

            return discoveredMod;
        }
        catch (Exception exception)
        {
            try
            {
                // Retries with validateAssets false. If this succeeds, the entry keeps the first
                // exception's message, unless the manifest version itself is unsupported, in which
                // case that error is reported instead.
                var package = ModArchiveParser.Parse(archivePath, validateAssets: false);
                string errorMessage = exception.Message;
                if (!IsManifestVersionSupported(package.Manifest, out string manifestVersionError))
                    errorMessage = manifestVersionError;

                return new DiscoveredMod
                {
                    ModId = package.Manifest.modId,
                    DisplayName = string.IsNullOrEmpty(package.Manifest.displayName) ? package.Manifest.modId : package.Manifest.displayName,
                    Version = package.Manifest.version,
                    Author = package.Manifest.author,
                    Description = package.Manifest.description,
                    ArchivePath = archivePath,
                    ContentHash = package.ContentHash,
                    IsValid = false,
                    ErrorMessage = errorMessage
                };
            }
            catch (Exception manifestException)
            {
                // Last resort: the file name without extension becomes both ID and display name,
                // e.g. "Mods/hero_pack.zip" gives "hero_pack". ContentHash is empty, so this entry
                // cannot be cached.
                string fileName = Path.GetFileNameWithoutExtension(archivePath);
                return new DiscoveredMod
                {
                    ModId = fileName,
                    DisplayName = fileName,
                    ArchivePath = archivePath,
                    ContentHash = string.Empty,
                    IsValid = false,
                    ErrorMessage = manifestException.Message
                };
            }
        }
    }

    /// <summary>
    /// A null manifest and any manifestVersion other than 1 are rejected, each with a readable
    /// message in error.
    /// </summary>
    private static bool IsManifestVersionSupported(ModManifest manifest, out string error)
    {
        error = null;
        if (manifest == null)
        {
            error = "Manifest is empty.";
            return false;
        }

        if (manifest.manifestVersion != 1)
        {
            error = $"Mod manifest version {manifest.manifestVersion} is not supported. Supported manifest version is 1.";
            return false;
        }

        return true;
    }

    /// <summary>
    /// A null range means no constraint. If Application.version cannot be parsed, the check passes.
    /// A blank or unparsable min or max bound is ignored. Bounds are inclusive and compared with
    /// System.Version, where an omitted component ranks below zero. Example: with max "1.4", a
    /// current 1.4 passes but a current 1.4.0 is reported as too new.
    /// </summary>
    private static bool IsGameVersionSupported(ModGameVersionRange gameVersion, out string error)
    {
        error = null;
        if (gameVersion == null)
            return true;

        if (TryParseVersion(Application.version, out Version currentGameVersion))
        {
            if (!string.IsNullOrWhiteSpace(gameVersion.min) &&
                TryParseVersion(gameVersion.min, out Version minVersion) &&
                currentGameVersion.CompareTo(minVersion) < 0)
            {
                error = $"Mod requires game version {gameVersion.min} or newer. Current game version is {Application.version}.";
                return false;
            }

            if (!string.IsNullOrWhiteSpace(gameVersion.max) &&
                TryParseVersion(gameVersion.max, out Version maxVersion) &&
                currentGameVersion.CompareTo(maxVersion) > 0)
            {
                error = $"Mod supports game versions up to {gameVersion.max}. Current game version is {Application.version}.";
                return false;
            }
        }

        return true;
    }

    private static bool TryParseVersion(string rawVersion, out Version version)
    {
        version = null;
        if (string.IsNullOrWhiteSpace(rawVersion))
            return false;

        // Project versions may include extra tokens such as "1.5.0.2 Beta".
        string normalized = rawVersion.Split(new[] { '-', '+', ' ' }, StringSplitOptions.RemoveEmptyEntries).FirstOrDefault();
        // normalized is null only when the string consists solely of separators; the raw string is
        // then parsed, and that parse fails.
        return Version.TryParse(normalized ?? rawVersion, out version);
    }

    /// <summary>
    /// Clears all earlier mod registrations and localization first, so loading a session never
    /// keeps characters from a previous one. If there are no active mods or no ResourcesManager,
    /// nothing is registered after the clear. Loading runs in two passes: characters for every
    /// package first, then banters, so a banter can reference characters from any active package.
    /// </summary>
    public static void RegisterActiveModsForSession(GameSession session)
    {
        activeCharactersByDefinitionId.Clear();
        ModLocalization.Clear();
        if (ResourcesManager.Instance != null)
            ResourcesManager.Instance.ClearRuntimeUnitInfos();

        if (session?.ActiveMods == null || ResourcesManager.Instance == null)
            return;

        var parsedPackages = new List<LoadedModPackage>();
        foreach (ActiveModReference activeMod in session.ActiveMods)
        {
            // When the archive is recovered from the original or from Mods, ResolveArchivePath
            // also rewrites activeMod.cachedArchivePath on the session's reference.
            string archivePath = ResolveArchivePath(activeMod);
            if (string.IsNullOrEmpty(archivePath))
            {
                Debug.LogError($"Active mod '{activeMod.modId}' could not be loaded: cached archive is missing and original archive could not be recovered with the saved content hash.");
                continue;
            }

            try
            {
                // Each package is parsed fresh from its archive. An exception during parsing or
                // character registration skips the rest of this package, including its banters,
                // but characters already registered from it remain and other mods still load.
                ParsedModPackage package = ModArchiveParser.Parse(archivePath);
                foreach (ModCharacterDefinition character in package.Characters)
                {
                    // Keep the mod loaded as a package, but register only the characters
                    // that were selected in the mod menu. This keeps saves/appearance
                    // consistent if a selected mod contains multiple characters but only
                    // one of them should be active for this session.
                    if (activeMod.activeCharacterIds == null ||
                        activeMod.activeCharacterIds.Count == 0 ||
                        activeMod.activeCharacterIds.Contains(character.characterId))
                    {
                        RegisterCharacter(package, character, archivePath);
                    }
                }
                parsedPackages.Add(new LoadedModPackage
                {
                    Package = package,
                    ArchivePath = archivePath
                });
            }
            catch (Exception exception)
            {
                Debug.LogError($"Active mod '{activeMod.modId}' could not be loaded: {exception}");
            }
        }

        // Second pass: by now every character of every loaded package is known to
        // ResourcesManager, so banter speaker references can be checked against it.
        foreach (LoadedModPackage loadedPackage in parsedPackages)
        {
            RegisterBanters(loadedPackage.Package, loadedPackage.ArchivePath);
        }
    }

    /// <summary>
    /// Must run after RegisterActiveModsForSession, since it only sees characters in the
    /// registration map. RandomRegion characters get a reserved district that pays out later in
    /// CheckPendingRandomRegionAppearances. Other modes add the unit to the resolved starting
    /// country's army at once. Characters whose country cannot be resolved are logged and skipped.
    /// </summary>
    public static void ApplyNewSessionModAppearances(GameSession session)
    {
        if (session?.ActiveMods == null || activeCharactersByDefinitionId.Count == 0)
            return;

        foreach (RegisteredModCharacter registered in activeCharactersByDefinitionId.Values)
        {
            // A missing appearanceEvent is treated as a default-constructed appearance, whose mode
            // decides the branch below.
            ModCharacterAppearance appearance = registered.Character.appearanceEvent ?? new ModCharacterAppearance();
            if (appearance.mode == ModAppearanceMode.RandomRegion)
            {
                CreateRandomRegionAppearanceState(session, registered.DefinitionId);
                continue;
            }

            Country country = ResolveStartingCountry(session, appearance);
            if (country == null)
            {
                Debug.LogWarning($"Mod character {registered.DefinitionId} could not resolve appearance event {appearance.mode}.");
                continue;
            }

            // Checking DiedHeroes as well as Units keeps a character that is already present, or
            // already died, from being added a second time.
            if (!ArmyContainsDefinition(country.Army, registered.DefinitionId))
                country.Army.Units.Add(ResourcesManager.Instance.CreateUnit(registered.DefinitionId));
        }
    }

    /// <summary>
    /// Checks each pending random-region state. Once its reserved district has a holder, the
    /// character joins that holder's army and the state is marked occurred, with the benefiting
    /// country recorded. States with regionId -1, where no district was free, never fire.
    /// </summary>
    public static void CheckPendingRandomRegionAppearances(GameSession session)
    {
        if (session?.ModCharacterAppearanceStates == null || session.ModCharacterAppearanceStates.Count == 0)
            return;

        bool anyChanged = false;
        foreach (ModCharacterAppearanceState state in session.ModCharacterAppearanceStates)
        {
            if (state.occurred || state.regionId < 0)
                continue;
            DistrictInfo district = session.FindDistrictById(state.regionId);
            if (district?.holder == null)
                continue;

            // The state is marked occurred even when the army already had the character, so it is
            // not checked again.
            if (!ArmyContainsDefinition(district.holder.Army, state.characterDefinitionId))
            {
                district.holder.Army.Units.Add(ResourcesManager.Instance.CreateUnit(state.characterDefinitionId));
                Debug.Log($"Mod character {state.characterDefinitionId} joined {district.holder.Leader.LeaderName} from region {district.DistrictName}.");
            }
            state.occurred = true;
            state.benefitedCountryId = district.holder.CountryId;
            anyChanged = true;
        }

        if (anyChanged)
        {
            // Saving only when something changed keeps the granted unit and the occurred flag
            // persisted together, and the army UI is refreshed once for all changes.
            MainMenuManager.SaveCurrentGameSession();
            TheArmyUI.armyChanged?.Invoke();
        }
    }

    /// <summary>
    /// Example: modId "book" and characterId "hero" give "mod.book.character.hero", the same shape
    /// ResolveReferenceId builds for local character references.
    /// </summary>
    public static GameId FormCharacterDefinitionId(string modId, string characterId)
    {
        return new($"mod.{modId}.character.{characterId}");
    }

    /// <summary>
    /// Resolves a reference that may be either a full canonical ID ("mod.book.character.hero")
    /// or a local same-mod ID ("hero"). Local IDs are converted using the current mod and the
    /// given default category.
    /// </summary>
    public static GameId ResolveReferenceId(string rawReference, string currentModId, string defaultCategory)
    {
        // RULE: mod-defined objects use canonical full IDs. Local IDs without dots are
        // accepted only inside the current mod and only for a single category segment.
        if (string.IsNullOrWhiteSpace(rawReference))
            throw new ArgumentException("Reference ID cannot be empty.", nameof(rawReference));

        // If GameId.TryCreate accepts the raw string, it is returned unchanged and ignores
        // currentModId, so full IDs may point into other mods. Otherwise it is treated as a local
        // ID: " hero " is trimmed to "hero" and, with mod "book" and category "character", becomes
        // "mod.book.character.hero". A string that is rejected but contains a dot throws.
        if (GameId.TryCreate(rawReference, out GameId canonicalId, out _))
            return canonicalId;

        string localId = rawReference.Trim();
        if (localId.Contains('.'))
            throw new ArgumentException($"Invalid reference ID '{rawReference}'. Use a full canonical GameId or a local same-mod ID without dots.", nameof(rawReference));
        if (string.IsNullOrWhiteSpace(currentModId))
            throw new ArgumentException("Current mod ID is required for local references.", nameof(currentModId));
        if (string.IsNullOrWhiteSpace(defaultCategory) || defaultCategory.Contains('.'))
            throw new ArgumentException("Default category must be one GameId segment.", nameof(defaultCategory));

        return new GameId($"mod.{currentModId}.{defaultCategory}.{localId}");
    }

    /// <summary>
    /// Deletes every file anywhere under ModCache whose full path is not among the cached archive
    /// paths reported by SaveArchiveStorage, then removes emptied subfolders. Only files listed
    /// inside ModCache are candidates for deletion. An exception while listing stops the cleanup
    /// with a warning, while failures on single files or folders are logged and skipped.
    /// </summary>
    public static void CleanupUnusedModCache(SaveData saveData)
    {
        if (!Directory.Exists(ModCacheFolderPath))
            return;

        try
        {
            var referencedPaths = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
            // ModManager does not enumerate well-known session keys directly.
            // SaveArchiveStorage knows which session payloads can reference
            // cached mod archives.
            foreach (string path in SaveArchiveStorage.GetReferencedCachedModArchivePaths())
            {
                if (string.IsNullOrEmpty(path))
                    continue;

                // Paths are made absolute, trimmed of trailing separators and compared ignoring
                // case, so relative or differently cased references still match the listed files.
                // References outside ModCache are not collected.
                string fullPath = GetSafeFullPath(path);
                if (IsPathInDirectory(fullPath, ModCacheFolderPath))
                    referencedPaths.Add(fullPath);
            }

            foreach (string cachedPath in Directory.EnumerateFiles(ModCacheFolderPath, "*", SearchOption.AllDirectories))
            {
                string fullCachedPath = GetSafeFullPath(cachedPath);
                if (!referencedPaths.Contains(fullCachedPath))
                    TryDeleteFile(fullCachedPath);
            }

            DeleteEmptyChildDirectories(ModCacheFolderPath);
        }
        catch (Exception exception)
        {
            Debug.LogWarning($"Failed to clean unused mod cache: {exception.Message}");
        }
    }

    /// <summary>
    /// Builds one character's ModUnitInfo. Text entries are written first, then sprites are loaded
    /// with fallbacks and abilities are created, and finally the unit is registered with
    /// ResourcesManager. If registration is refused, the asset is destroyed and an exception is
    /// thrown, which ends loading of the remaining characters of this package. Only a successful
    /// registration is recorded for the appearance logic.
    /// </summary>
    private static void RegisterCharacter(ParsedModPackage package, ModCharacterDefinition character, string archivePath)
    {
        GameId definitionId = package.GetDefinitionId(character);
        RegisterTextEntries(package.Manifest.modId, character);

        // When the main artwork or the icon comes back null, the ResourcesManager fallback sprite
        // is used instead.
        Sprite illustration = LoadSprite(archivePath, character.sprites.fullBodyMainArtwork, $"{definitionId}-art");
        Sprite missingIllustration = illustration == null
            ? ResourcesManager.Instance.MissedAssetLeaderArtFallback
            : illustration;
        Sprite icon = LoadSprite(archivePath, character.sprites.squareIcon, $"{definitionId}-icon");
        Sprite missingIcon = icon == null
            ? ResourcesManager.Instance.MissedAssetLeaderIconFallback
            : icon;
        // An unset death art reuses the main illustration, or its fallback; an unset battle art
        // stays null.
        Sprite deathSprite = string.IsNullOrEmpty(character.sprites.deathArt)
            ? missingIllustration
            : LoadSprite(archivePath, character.sprites.deathArt, $"{definitionId}-death");
        Sprite battleSprite = string.IsNullOrEmpty(character.sprites.battleArt)
            ? null
            : LoadSprite(archivePath, character.sprites.battleArt, $"{definitionId}-battle");
        // Uses the mod's pivot when one is given, otherwise DefaultMainArtHeadPivot.
        Vector2 mainArtHeadPivot = character.sprites.mainArtHeadPivot?.ToVector2() ?? DefaultMainArtHeadPivot;

        // Only the StartingCountry and StartingLeader modes give an origin country; every other
        // mode gets E_Country.None, which also selects the affiliation tag.
        E_Country country = GetOriginCountry(character.appearanceEvent);

        var abilities = new List<Ability>();
        var runtimeAbilities = new List<ModRuntimeAbilityData>();
        // Normalizing a null list here, as RegisterTextEntries also does, changes the parsed
        // definition itself, so later readers see an empty list.
        if (character.abilities == null)
            character.abilities = new List<ModAbilityDefinition>();

        // The index is passed so that abilities without a StableId get the same positional IDs
        // (ability_1, ability_2, …) as the text keys RegisterTextEntries wrote.
        for (int i = 0; i < character.abilities.Count; i++)
        {
            // RULE: the runtime unit exposes the same ability objects as the existing UI path.
            CreateAbility(
                package.Manifest.modId,
                character,
                character.abilities[i],
                archivePath,
                i,
                out Ability ability,
                out ModRuntimeAbilityData runtimeAbilityData);
            abilities.Add(ability);
            runtimeAbilities.Add(runtimeAbilityData);
        }

        var unitInfo = ScriptableObject.CreateInstance<ModUnitInfo>();
        unitInfo.name = definitionId.Value;
        // The text arguments are keys into the mods table built by TextKey. Name and lore always
        // get a key, while the dialogue prompt and first message are null when the definition has
        // none. Missing stats default to 1 defense, 1 health and 0 gold per restored point. Audio
        // subtitle keys take bases such as "hero/audio/universal/0".
        unitInfo.Initialize(
            definitionId,
            new ModLocalizedString(ModsTableName, TextKey(package.Manifest.modId, character.characterId, "name")),
            null,
            new ModLocalizedString(ModsTableName, TextKey(package.Manifest.modId, character.characterId, "lore")),
            character.dialogueSystemPrompt == null ? null : new ModLocalizedString(ModsTableName, TextKey(package.Manifest.modId, character.characterId, "dialogue_prompt")),
            character.firstMessage == null ? null : new ModLocalizedString(ModsTableName, TextKey(package.Manifest.modId, character.characterId, "first_message")),
            missingIllustration,
            missingIcon,
            deathSprite,
            battleSprite,
            mainArtHeadPivot,
            character.stats?.maxDefensePoints ?? 1f,
            character.stats?.maxHealthPoints ?? 1f,
            character.stats?.goldCostPerDefensePointRestore ?? 0,
            CreateLineHolders(archivePath, character.audio?.universal, $"{definitionId}-universal", package.Manifest.modId, $"{character.characterId}/audio/universal"),
            CreateLineHolders(archivePath, character.audio?.takingDamage, $"{definitionId}-damage", package.Manifest.modId, $"{character.characterId}/audio/taking_damage"),
            CreateLineHolders(archivePath, character.audio?.receivingHealing, $"{definitionId}-heal", package.Manifest.modId, $"{character.characterId}/audio/receiving_healing"),
            abilities,
            runtimeAbilities,
            ResourcesManager.Instance.GetDefaultHeroClassTag(),
            country,
            ResourcesManager.Instance.GetAffiliationTag(country),
            ResourcesManager.Instance.GetRuntimeModCharacterTag());

        if (!ResourcesManager.Instance.RegisterRuntimeUnitInfo(definitionId, unitInfo))
        {
            UnityEngine.Object.Destroy(unitInfo);
            throw new InvalidOperationException($"Could not register mod character '{definitionId}'.");
        }

        // Indexer assignment, so a repeated definition ID replaces the stored entry instead of
        // throwing.
        activeCharactersByDefinitionId[definitionId] = new RegisteredModCharacter
        {
            DefinitionId = definitionId,
            Character = character
        };
    }

    /// <summary>
    /// Keys take the form "&lt;modId&gt;/&lt;characterId&gt;/&lt;field&gt;", and for abilities
    /// "&lt;modId&gt;/&lt;characterId&gt;/abilities/&lt;abilityId&gt;/&lt;field&gt;", e.g.
    /// "book/hero/abilities/ability_1/name". Null values are skipped. These keys must match the
    /// ones CreateAbility and RegisterCharacter reference.
    /// </summary>
    private static void RegisterTextEntries(string modId, ModCharacterDefinition character)
    {
        AddLocalizedEntry(modId, character.characterId, "name", character.name);
        AddLocalizedEntry(modId, character.characterId, "lore", character.lore);
        AddLocalizedEntry(modId, character.characterId, "dialogue_prompt", character.dialogueSystemPrompt);
        AddLocalizedEntry(modId, character.characterId, "first_message", character.firstMessage);
        if (character.abilities == null)
            character.abilities = new List<ModAbilityDefinition>();

        for (int abilityIndex = 0; abilityIndex < character.abilities.Count; abilityIndex++)
        {
            string abilityId = GetAbilityStableId(character.abilities[abilityIndex], abilityIndex);
            AddLocalizedEntry(modId, $"{character.characterId}/abilities/{abilityId}", "name", character.abilities[abilityIndex].name);
            AddLocalizedEntry(modId, $"{character.characterId}/abilities/{abilityId}", "description", character.abilities[abilityIndex].description);
            AddLocalizedEntry(modId, $"{character.characterId}/abilities/{abilityId}", "activation_text", character.abilities[abilityIndex].activationText);
        }
    }

    /// <summary>
    /// Produces the Ability used by the UI and the runtime effect data that accompanies it, both
    /// built from the same definition and stable ability ID.
    /// </summary>
    private static void CreateAbility(
        string modId,
        ModCharacterDefinition character,
        ModAbilityDefinition abilityDefinition,
        string archivePath,
        int index,
        out Ability ability,
        out ModRuntimeAbilityData runtimeAbility)
    {
        string abilityId = GetAbilityStableId(abilityDefinition, index);
        string textObjectId = $"{character.characterId}/abilities/{abilityId}";

        Sprite icon = string.IsNullOrEmpty(abilityDefinition.squareIcon)
            ? null
            : LoadSprite(archivePath, abilityDefinition.squareIcon, $"{modId}-{character.characterId}-{abilityId}-icon");
        // The BasicAttackSprite is used both when no icon path is set and when loading the given
        // path yields null.
        if (icon == null)
        {
            icon = ResourcesManager.Instance.BasicAttackSprite;
        }

        var variables = new List<string_T_mapper<float>>();
        // When the effect needs an amount, the same Amount value is exposed under each of the
        // names "amount", "damage" and "healing".
        if (abilityDefinition.RequiresAmount)
        {
            foreach (string variableName in new[] { "amount", "damage", "healing" })
            {
                variables.Add(new string_T_mapper<float>
                {
                    stringVar = variableName,
                    variable = abilityDefinition.Amount
                });
            }
        }

        ability = new Ability();
        ability.InitializeRuntime(
            new ModLocalizedString(ModsTableName, TextKey(modId, textObjectId, "name")),
            new ModLocalizedString(ModsTableName, TextKey(modId, textObjectId, "description")),
            icon,
            abilityDefinition.actionPoints,
            abilityDefinition.iconText,
            abilityDefinition.TargetsAllies,
            abilityDefinition.TargetsEnemies,
            abilityDefinition.TargetsAllies,
            variables,
            CreateLineHolders(archivePath, abilityDefinition.audio, $"{modId}-{character.characterId}-{abilityId}-audio", modId, $"{textObjectId}/audio"));

        // An activation text key is created only when the definition has activation text, matching
        // RegisterTextEntries, which writes no entry for null values.
        runtimeAbility = new ModRuntimeAbilityData
        {
            EffectType = abilityDefinition.EffectType,
            Amount = abilityDefinition.Amount,
            ActivationText = abilityDefinition.activationText == null
                ? null
                : new ModLocalizedString(ModsTableName, TextKey(modId, textObjectId, "activation_text"))
        };
    }

    /// <summary>
    /// A null value adds nothing. Otherwise the dictionary from value.ToDictionary is stored under
    /// the composed key in the mods table.
    /// </summary>
    private static void AddLocalizedEntry(string modId, string objectId, string fieldName, ModLocalizedValue value)
    {
        if (value == null)
            return;

        ModLocalization.AddEntry(ModsTableName, TextKey(modId, objectId, fieldName), value.ToDictionary());
    }

    /// <summary>
    /// Example: TextKey("book", "hero", "lore") returns "book/hero/lore".
    /// </summary>
    private static string TextKey(string modId, string objectId, string fieldName)
    {
        return $"{modId}/{objectId}/{fieldName}";
    }

    /// <summary>
    /// The positional fallback is one-based, so index 0 gives "ability_1". Reordering abilities
    /// that have no StableId changes their text keys and audio names.
    /// </summary>
    private static string GetAbilityStableId(ModAbilityDefinition abilityDefinition, int index)
    {
        // RULE: abilityId is stable.
        return string.IsNullOrEmpty(abilityDefinition.StableId)
            ? $"ability_{index + 1}"
            : abilityDefinition.StableId;
    }

    private static E_Country GetOriginCountry(ModCharacterAppearance appearance)
    {
        if (appearance == null)
            return E_Country.None;

        return appearance.mode switch
        {
            ModAppearanceMode.StartingCountry => GetCountry(appearance.startingCountry),
            ModAppearanceMode.StartingLeader => GetCountry(appearance.startingLeader),
            _ => E_Country.None
        };
    }

    /// <summary>
    /// StartingCountry picks the first session country of the mapped type, and StartingLeader
    /// delegates to the leader lookup. Any other mode, or a null input, returns null, which the
    /// caller logs.
    /// </summary>
    private static Country ResolveStartingCountry(GameSession session, ModCharacterAppearance appearance)
    {
        if (session == null || appearance == null)
            return null;

        if (appearance.mode == ModAppearanceMode.StartingCountry)
        {
            E_Country countryType = GetCountry(appearance.startingCountry);
            return session.Countries.Find(item => item.CountryType == countryType);
        }

        if (appearance.mode == ModAppearanceMode.StartingLeader)
            return ResolveStartingLeaderCountry(session, appearance.startingLeader);

        return null;
    }

    /// <summary>
    /// Explorer maps to the TheCollector leader, and both uniter stages map to TheUniter. The teen
    /// and young-adult stages then also require that the leader's army currently holds the matching
    /// uniter unit; otherwise the result is null. An unlisted value falls back to TheUniter without
    /// the unit check.
    /// </summary>
    private static Country ResolveStartingLeaderCountry(GameSession session, ModStartingLeader? startingLeader)
    {
        if (!startingLeader.HasValue)
            return null;

        var leaderType = startingLeader.Value switch
        {
            ModStartingLeader.Player => E_Leader.Player,
            ModStartingLeader.Explorer => E_Leader.TheCollector,
            ModStartingLeader.Conqueror => E_Leader.TheConqueror,
            ModStartingLeader.TeenUniter => E_Leader.TheUniter,
            ModStartingLeader.YoungAdultUniter => E_Leader.TheUniter,
            _ => E_Leader.TheUniter
        };
        Country leaderCountry = session.Countries.Find(item => item.Leader != null && item.Leader.LeaderType == leaderType);
        if (leaderCountry == null)
            return null;

        if (startingLeader.Value == ModStartingLeader.TeenUniter)
        {
            return CountryHasUnit(leaderCountry, CoreUnitIds.UniterTeen) ? leaderCountry : null;
        }

        if (startingLeader.Value == ModStartingLeader.YoungAdultUniter)
        {
            return CountryHasUnit(leaderCountry, CoreUnitIds.UniterYoungAdult) ? leaderCountry : null;
        }

        return leaderCountry;
    }

    /// <summary>
    /// Null-safe: returns false for a null country, army or unit list.
    /// </summary>
    private static bool CountryHasUnit(Country country, GameId unitId)
    {
        return country?.Army?.Units != null && country.Army.Units.Exists(unit => unit.DefinitionId == unitId);
    }

    /// <summary>
    /// Both uniter stages map to TheUnifiedKingdom; a null or unlisted value gives E_Country.None.
    /// </summary>
    private static E_Country GetCountry(ModStartingLeader? startingLeader)
    {
        if (startingLeader.HasValue)
        {
            switch (startingLeader.Value)
            {
                case ModStartingLeader.Player:
                    return E_Country.ShadowLands;
                case ModStartingLeader.TeenUniter:
                    return E_Country.TheUnifiedKingdom;
                case ModStartingLeader.YoungAdultUniter:
                    return E_Country.TheUnifiedKingdom;
                case ModStartingLeader.Explorer:
                    return E_Country.Expedition;
                case ModStartingLeader.Conqueror:
                    return E_Country.TheWarTribe;
            }
        }

        return E_Country.None;
    }
    /// <summary>
    /// A null or unlisted starting country gives E_Country.None.
    /// </summary>
    private static E_Country GetCountry(ModStartingCountry? startingCountry)
    {
        if (startingCountry.HasValue)
        {
            switch (startingCountry.Value)
            {
                case ModStartingCountry.TheExpedition:
                    return E_Country.Expedition;
                case ModStartingCountry.TheShadowLands:
                    return E_Country.ShadowLands;
                case ModStartingCountry.TheOneKingdom:
                    return E_Country.TheUnifiedKingdom;
                case ModStartingCountry.TheWarTribe:
                    return E_Country.TheWarTribe;
            }
        }

        return E_Country.None;
    }
    /// <summary>
    /// An empty asset path returns null without opening the archive; otherwise the asset bytes are
    /// read from the archive on every call.
    /// </summary>
    private static Sprite LoadSprite(string archivePath, string assetPath, string name)
    {
        if (string.IsNullOrEmpty(assetPath))
            return null;

        byte[] assetBytes = ModArchiveParser.ReadAsset(archivePath, assetPath);
        return ModAssetLoader.LoadSprite(name, assetBytes, 100f);
    }

    /// <summary>
    /// Builds one holder per line definition. A null line, or one with no loaded content, is
    /// dropped, but names and keys still use the original index. Example: for lines [null, x], one
    /// holder named "&lt;name&gt;-1" is produced, with its subtitle under
    /// "&lt;textObjectBase&gt;/1/subtitle".
    /// </summary>
    private static List<LocalizedAudioHolder> CreateLineHolders(
        string archivePath,
        List<ModLocalizedLine> lineDefinitions,
        string name,
        string modId,
        string textObjectBase)
    {
        var holders = new List<LocalizedAudioHolder>();
        if (lineDefinitions == null)
            return holders;

        for (int i = 0; i < lineDefinitions.Count; i++)
        {
            if (TryCreateLineHolder(archivePath, lineDefinitions[i], $"{name}-{i}", modId, $"{textObjectBase}/{i}", out LocalizedAudioHolder holder))
                holders.Add(holder);
        }

        return holders;
    }

    /// <summary>
    /// Clips are loaded through a callback that reads each referenced asset from the archive. The
    /// subtitle duration defaults to 3 when unset, and subtitle text is registered under
    /// "&lt;textObjectId&gt;/subtitle". The result is HasRuntimeContent, so a line with nothing
    /// loaded reports false.
    /// </summary>
    private static bool TryCreateLineHolder(
        string archivePath,
        ModLocalizedLine lineDefinition,
        string name,
        string modId,
        string textObjectId,
        out LocalizedAudioHolder holder)
    {
        holder = default;
        if (lineDefinition == null)
            return false;

        List<RuntimeLocalizedAudioClip> clips = ModAssetLoader.LoadLocalizedWavClips(
            name,
            lineDefinition.audio,
            assetPath => ModArchiveParser.ReadAsset(archivePath, assetPath));
        holder.runtimeAudioClips = clips;
        holder.runtimeSubtitleDuration = lineDefinition.subtitleDuration ?? 3f;
        if (lineDefinition.HasSubtitle)
        {
            AddLocalizedEntry(modId, textObjectId, "subtitle", lineDefinition.subtitle);
            holder.runtimeSubtitles = new ModLocalizedString(ModsTableName, TextKey(modId, textObjectId, "subtitle"));
        }

        return holder.HasRuntimeContent;
    }

    /// <summary>
    /// Each banter is built on its own: an invalid one is skipped with a warning and does not stop
    /// the others.
    /// </summary>
    private static void RegisterBanters(ParsedModPackage package, string archivePath)
    {
        if (package?.Banters == null || package.Banters.Count == 0)
            return;

        // RULE: banters are loaded after all active mod characters are registered,
        // so mod character references can resolve across multiple packages.
        for (int i = 0; i < package.Banters.Count; i++)
        {
            ModBanterDefinition banterDefinition = package.Banters[i];
            if (TryCreateRuntimeBanter(package.Manifest.modId, banterDefinition, archivePath, out Banter banter))
                ResourcesManager.Instance.RegisterRuntimeStartBanter(banter);
        }
    }

    /// <summary>
    /// All or nothing: any unresolved team member or speaker, or any line without loaded audio or
    /// subtitle, drops the whole banter. Null team lists become empty lists. The created asset is
    /// named "mod.&lt;modId&gt;.banter.&lt;banterId&gt;".
    /// </summary>
    private static bool TryCreateRuntimeBanter(
        string modId,
        ModBanterDefinition banterDefinition,
        string archivePath,
        out Banter banter)
    {
        banter = null;
        if (banterDefinition == null)
            return false;

        if (!TryResolveCharacterReferences(modId, banterDefinition.teamOne, out List<GameId> teamOne, $"{banterDefinition.banterId}.teamOne") ||
            !TryResolveCharacterReferences(modId, banterDefinition.teamTwo, out List<GameId> teamTwo, $"{banterDefinition.banterId}.teamTwo"))
        {
            return false;
        }

        var runtimeLines = new List<Banter.BanterItem>();
        for (int lineIndex = 0; lineIndex < banterDefinition.lines.Count; lineIndex++)
        {
            ModBanterLineDefinition lineDefinition = banterDefinition.lines[lineIndex];
            // Speakers resolve like team members: a local ID takes the "character" category within
            // this mod.
            if (!TryResolveCharacterReference(modId, lineDefinition.speaker, out GameId speaker, $"{banterDefinition.banterId}.lines[{lineIndex}].speaker"))
                return false;

            if (!TryCreateLineHolder(
                archivePath,
                lineDefinition,
                $"{modId}-{banterDefinition.banterId}-line-{lineIndex}",
                modId,
                $"banters/{banterDefinition.banterId}/lines/{lineIndex}",
                out LocalizedAudioHolder lineHolder))
            {
                Debug.LogWarning($"Skipping mod banter '{banterDefinition.banterId}' because line {lineIndex + 1} has no loaded audio or subtitle.");
                return false;
            }

            runtimeLines.Add(new Banter.BanterItem
            {
                character = speaker,
                runtimeLine = lineHolder
            });
        }

        banter = ScriptableObject.CreateInstance<Banter>();
        banter.name = $"mod.{modId}.banter.{banterDefinition.banterId}";
        banter.BantingCharactersOnTeamOne = teamOne;
        banter.BantingCharactersOnTeamTwo = teamTwo;
        banter.Banters = runtimeLines;
        return true;
    }

    /// <summary>
    /// Stops at the first bad reference. The context, such as "greeting.teamOne[2]", points to the
    /// exact entry in the warning.
    /// </summary>
    private static bool TryResolveCharacterReferences(
        string modId,
        List<string> references,
        out List<GameId> resolvedIds,
        string context)
    {
        resolvedIds = new List<GameId>();
        if (references == null)
            return true;

        for (int i = 0; i < references.Count; i++)
        {
            if (!TryResolveCharacterReference(modId, references[i], out GameId resolvedId, $"{context}[{i}]"))
                return false;
            resolvedIds.Add(resolvedId);
        }

        return true;
    }

    /// <summary>
    /// Makes two checks: the syntax through ResolveReferenceId, where an exception becomes a
    /// warning and false, and existence through ResourcesManager.TryGetUnitInfo, which only
    /// succeeds for units registered by this point.
    /// </summary>
    private static bool TryResolveCharacterReference(string modId, string reference, out GameId resolvedId, string context)
    {
        resolvedId = default;
        try
        {
            resolvedId = ResolveReferenceId(reference, modId, "character");
        }
        catch (Exception exception)
        {
            Debug.LogWarning($"Skipping mod banter because {context} has invalid character reference '{reference}': {exception.Message}");
            return false;
        }

        if (!ResourcesManager.Instance.TryGetUnitInfo(resolvedId, out _))
        {
            Debug.LogWarning($"Skipping mod banter because {context} references unavailable character '{resolvedId}'.");
            return false;
        }

        return true;
    }

    private static void CreateRandomRegionAppearanceState(GameSession session, GameId definitionId)
    {
        // RULE: random-region targets are chosen at session start and never reroll.
        // If all districts are already targeted, this appearance will not occur.
        if (session.ModCharacterAppearanceStates == null)
            session.ModCharacterAppearanceStates = new List<ModCharacterAppearanceState>();
        // A character that already has a state keeps its first pick; calling this again adds
        // nothing.
        if (session.ModCharacterAppearanceStates.Exists(item => item.characterDefinitionId == definitionId))
            return;

        // Districts already reserved by another character, and districts that already have a
        // holder, are excluded from the candidates.
        var reservedRegionIds = session.ModCharacterAppearanceStates.Where(item => item.regionId >= 0).Select(item => item.regionId).ToList();
        var candidateDistricts = new List<District>();
        for (int i = 0; i < GameManager.districts.Count; i++)
        {
            District district = GameManager.districts[i];
            if (district.districtInfo.holder == null && !reservedRegionIds.Contains(district.id))
                candidateDistricts.Add(district);
        }

        // The int overload of Random.Range excludes its maximum, so any index from 0 to Count-1
        // can be picked. With no candidates, -1 is stored, and CheckPendingRandomRegionAppearances
        // skips that state.
        int selectedRegionId = candidateDistricts.Count == 0 ? -1 : candidateDistricts[UnityEngine.Random.Range(0, candidateDistricts.Count)].id;
        session.ModCharacterAppearanceStates.Add(new ModCharacterAppearanceState
        {
            characterDefinitionId = definitionId,
            regionId = selectedRegionId,
            occurred = false,
            benefitedCountryId = -1
        });
    }

    /// <summary>
    /// Returns false for a null army or an invalid ID; otherwise it searches both living units and
    /// dead heroes.
    /// </summary>
    private static bool ArmyContainsDefinition(Army army, GameId definitionId)
    {
        if (army == null || !definitionId.IsValid)
            return false;

        return army.Units.Exists(item => item.DefinitionId == definitionId)
            || army.DiedHeroes.Exists(item => item.DefinitionId == definitionId);
    }

    private static string GetOrCreateCachedArchive(DiscoveredMod discoveredMod)
    {
        return GetOrCreateCachedArchive(discoveredMod.ContentHash, discoveredMod.ArchivePath);
    }

    /// <summary>
    /// The cache file is named by the hash plus ".zip", so identical content from different source
    /// paths shares one file. An existing file is reused only when its SHA-256 matches, compared
    /// ignoring case. A mismatch or a read failure leads to an overwrite by copy. An empty hash or
    /// path returns null without copying.
    /// </summary>
    private static string GetOrCreateCachedArchive(string contentHash, string sourceArchivePath)
    {
        if (string.IsNullOrEmpty(contentHash) || string.IsNullOrEmpty(sourceArchivePath))
            return null;

        Directory.CreateDirectory(ModCacheFolderPath);
        string cachedArchivePath = Path.Combine(ModCacheFolderPath, contentHash + ".zip");
        if (File.Exists(cachedArchivePath))
        {
            try
            {
                if (string.Equals(ModArchiveParser.ComputeSha256(cachedArchivePath), contentHash, StringComparison.OrdinalIgnoreCase))
                    return cachedArchivePath;
                Debug.LogWarning($"Cached mod archive '{cachedArchivePath}' had an unexpected hash and will be overwritten.");
            }
            catch (Exception exception)
            {
                Debug.LogWarning($"Cached mod archive '{cachedArchivePath}' could not be verified and will be overwritten: {exception.Message}");
            }
        }

        File.Copy(sourceArchivePath, cachedArchivePath, true);
        return cachedArchivePath;
    }

    /// <summary>
    /// Wraps ResolveArchivePath with a user-facing message that names the mod by displayName, or by
    /// modId when displayName is empty.
    /// </summary>
    public static bool TryResolveActiveModArchive(ActiveModReference activeMod, out string archivePath, out string error)
    {
        archivePath = ResolveArchivePath(activeMod);
        if (!string.IsNullOrEmpty(archivePath))
        {
            error = null;
            return true;
        }

        string modName = string.IsNullOrEmpty(activeMod?.displayName) ? activeMod?.modId : activeMod.displayName;
        error = $"Additional content '{modName}' is unavailable.";
        return false;
    }

    /// <summary>
    /// Tries the cached archive when it exists and matches the saved hash, then the original
    /// archive under the same condition, then any installed archive with that hash. Either recovery
    /// rebuilds the cache and updates the reference's cachedArchivePath. A failure to rebuild the
    /// cache is only logged, and the found archive is still returned. Returns null when all three
    /// fail.
    /// </summary>
    private static string ResolveArchivePath(ActiveModReference activeMod)
    {
        // Session content prefers the verified cached archive. The original archive
        // and installed mods with the saved content hash are recovery fallbacks.
        if (!string.IsNullOrEmpty(activeMod.cachedArchivePath) && File.Exists(activeMod.cachedArchivePath) &&
            ArchiveMatchesSavedHash(activeMod.cachedArchivePath, activeMod.contentHash, activeMod.modId, "cached"))
        {
            return activeMod.cachedArchivePath;
        }

        if (!string.IsNullOrEmpty(activeMod.sourceArchivePath) && File.Exists(activeMod.sourceArchivePath) && SourceArchiveMatchesSavedHash(activeMod))
        {
            try
            {
                string restoredCachePath = GetOrCreateCachedArchive(activeMod.contentHash, activeMod.sourceArchivePath);
                if (!string.IsNullOrEmpty(restoredCachePath))
                    activeMod.cachedArchivePath = restoredCachePath;
            }
            catch (Exception exception)
            {
                Debug.LogWarning($"Active mod '{activeMod.modId}' was recovered from the original archive, but ModCache could not be restored: {exception.Message}");
            }

            return activeMod.sourceArchivePath;
        }

        string installedArchivePath = FindInstalledArchiveByHash(activeMod.contentHash);
        if (!string.IsNullOrEmpty(installedArchivePath))
        {
            try
            {
                string restoredCachePath = GetOrCreateCachedArchive(activeMod.contentHash, installedArchivePath);
                if (!string.IsNullOrEmpty(restoredCachePath))
                    activeMod.cachedArchivePath = restoredCachePath;
            }
            catch (Exception exception)
            {
                Debug.LogWarning($"Active mod '{activeMod.modId}' was found in Mods, but ModCache could not be restored: {exception.Message}");
            }

            return installedArchivePath;
        }

        return null;
    }

    /// <summary>
    /// Hashes every non-.meta file in Mods until one matches; unreadable files are logged and
    /// skipped. The cost grows with the number and size of the installed archives.
    /// </summary>
    private static string FindInstalledArchiveByHash(string contentHash)
    {
        if (string.IsNullOrEmpty(contentHash) || !Directory.Exists(ModsFolderPath))
            return null;

        foreach (string archivePath in Directory.EnumerateFiles(ModsFolderPath))
        {
            if (archivePath.EndsWith(".meta", StringComparison.OrdinalIgnoreCase))
                continue;

            try
            {
                if (string.Equals(ModArchiveParser.ComputeSha256(archivePath), contentHash, StringComparison.OrdinalIgnoreCase))
                    return archivePath;
            }
            catch (Exception exception)
            {
                Debug.LogWarning($"Could not verify installed mod archive '{archivePath}': {exception.Message}");
            }
        }

        return null;
    }

    /// <summary>
    /// An empty saved hash fails this check, so a reference without a hash cannot be recovered from
    /// its original archive.
    /// </summary>
    private static bool SourceArchiveMatchesSavedHash(ActiveModReference activeMod)
    {
        if (string.IsNullOrEmpty(activeMod.contentHash))
            return false;

        return ArchiveMatchesSavedHash(activeMod.sourceArchivePath, activeMod.contentHash, activeMod.modId, "original");
    }

    /// <summary>
    /// Matches by content hash alone. A mismatch or a read error is logged with the archive kind
    /// label and returns false.
    /// </summary>
    private static bool ArchiveMatchesSavedHash(string archivePath, string contentHash, string modId, string archiveKind)
    {
        if (string.IsNullOrEmpty(contentHash) || string.IsNullOrEmpty(archivePath))
            return false;

        try
        {
            if (string.Equals(ModArchiveParser.ComputeSha256(archivePath), contentHash, StringComparison.OrdinalIgnoreCase))
                return true;

            Debug.LogWarning($"{archiveKind} archive for active mod '{modId}' exists but has a different content hash.");
        }
        catch (Exception exception)
        {
            Debug.LogWarning($"Could not verify {archiveKind} archive for active mod '{modId}': {exception.Message}");
        }

        return false;
    }

    private static void DeleteEmptyChildDirectories(string rootFolder)
    {
        // Longest paths first: a child path always extends its parent's, so children are handled
        // before parents, and a parent emptied in the same pass is deleted too. The root itself is
        // never listed, so it is never deleted.
        foreach (string directory in Directory.EnumerateDirectories(rootFolder, "*", SearchOption.AllDirectories).OrderByDescending(item => item.Length))
        {
            try
            {
                if (!Directory.EnumerateFileSystemEntries(directory).Any())
                    Directory.Delete(directory);
            }
            catch (Exception exception)
            {
                Debug.LogWarning($"Failed to delete empty mod cache folder '{directory}': {exception.Message}");
            }
        }
    }

    private static void TryDeleteFile(string path)
    {
        try
        {
            File.Delete(path);
            Debug.Log($"Deleted unused mod cache archive: {path}");
        }
        catch (Exception exception)
        {
            Debug.LogWarning($"Failed to delete unused mod cache archive '{path}': {exception.Message}");
        }
    }

    /// <summary>
    /// Example: a relative "ModCache/abc.zip/" becomes its absolute path without the trailing
    /// separator.
    /// </summary>
    private static string GetSafeFullPath(string path)
    {
        return Path.GetFullPath(path).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar);
    }

    private static bool IsPathInDirectory(string path, string directory)
    {
        string fullPath = GetSafeFullPath(path);
        // The appended separator keeps a sibling such as "ModCacheOld/x" from counting as inside
        // "ModCache", and the directory itself does not count as inside.
        string fullDirectory = GetSafeFullPath(directory) + Path.DirectorySeparatorChar;
        return fullPath.StartsWith(fullDirectory, StringComparison.OrdinalIgnoreCase);
    }

    /// <summary>
    /// Pairs a registered definition ID with its parsed definition, so appearance rules can be read
    /// after registration.
    /// </summary>
    private class RegisteredModCharacter
    {
        public GameId DefinitionId;
        public ModCharacterDefinition Character;
    }

    /// <summary>
    /// Holds packages that loaded successfully between the character pass and the banter pass.
    /// </summary>
    private class LoadedModPackage
    {
        public ParsedModPackage Package;
        public string ArchivePath;
    }
}
