using System.Collections.Generic;

/// <summary>
/// The contents of one mod archive: its manifest and the character and banter files the manifest
/// names, in the manifest's order.
/// </summary>
public class ParsedModPackage
{
    public ModManifest Manifest { get; set; }
    public List<ModCharacterDefinition> Characters { get; set; } = new List<ModCharacterDefinition>();
    public List<ModBanterDefinition> Banters { get; set; } = new List<ModBanterDefinition>();
    public string ArchivePath { get; set; }
    /// <summary>
    /// SHA-256 of the whole archive file, in lower-case hex.
    /// </summary>
    public string ContentHash { get; set; }

    public GameId GetDefinitionId(ModCharacterDefinition character)
    {
        return ModManager.FormCharacterDefinitionId(Manifest.modId, character.characterId);
    }
}
