using System.Collections.Generic;

/// <summary>
/// A mod archive found in the Mods folder, as the mod list shows it. IsValid is false when the
/// archive could not be read or its versions are not supported; ErrorMessage then says why.
/// </summary>
public class DiscoveredMod
{
    public string ModId { get; set; }
    public string DisplayName { get; set; }
    public string Version { get; set; }
    public string Author { get; set; }
    public string Description { get; set; }
    public string ArchivePath { get; set; }
    public string ContentHash { get; set; }
    public bool IsValid { get; set; } = true;
    public string ErrorMessage { get; set; }
    public List<DiscoveredModCharacter> Characters { get; set; } = new List<DiscoveredModCharacter>();

    public class DiscoveredModCharacter
    {
        public string CharacterId { get; set; }
    }
}
