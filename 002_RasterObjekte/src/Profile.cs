/*
 * Player profile holding a generated id, a name, settings and the set of ingame instructions
 * already shown; the session list and the last screenshot are left out of JSON. The named
 * constructor builds a complete profile. The empty constructor leaves fields unset for
 * deserialization, so EnsureInitialized must run afterwards to fill in any missing parts.
 */
using System.Collections.Generic;
using System;
using Newtonsoft.Json;

public class Profile
{
    public string profileId;
    public string profileName;
    [JsonIgnore] public List<GameSession> gameSessions;
    public Settings settings;
    [JsonIgnore] private string lastSessionScreenshot;

    public string ProfileId { get { return profileId; } set { profileId = value; } }
    [JsonIgnore] public string LastSessionScreenshot { get { return lastSessionScreenshot; } set { lastSessionScreenshot = value; } }

    public HashSet<E_IngameInstruction> shownIngameInstructions = new HashSet<E_IngameInstruction>();

    public Profile(string profileName)
    {
        // The "N" format gives 32 hex digits with no hyphens.
        profileId = Guid.NewGuid().ToString("N");
        this.profileName = profileName;
        gameSessions = new List<GameSession>();
        shownIngameInstructions = new HashSet<E_IngameInstruction>();
        settings = new Settings();
        settings.CreateSettigs();
    }

    public Profile() { }

    public void EnsureInitialized(bool isDefaultProfile)
    {
        if (isDefaultProfile)
        {
            // A default profile always ends with a null id, even if one was stored.
            profileId = null;
        }
        else if (string.IsNullOrWhiteSpace(profileId))
        {
            profileId = Guid.NewGuid().ToString("N");
        }

        if(string.IsNullOrWhiteSpace(profileName))
        {
            // A blank or whitespace-only name falls back to the operating system user name.
            profileName = Environment.UserName;
        }

        if (gameSessions == null)
        {
            gameSessions = new List<GameSession>();
        }

        if(shownIngameInstructions == null)
        {
            shownIngameInstructions = new HashSet<E_IngameInstruction>();
        }

        if (settings == null)
        {
            settings = new Settings();
            settings.CreateSettigs();
        }
    }

    public void ResetInstructions()
    {
        // Assigns a new set instead of clearing, so any code still holding the old set keeps its
        // contents.
        shownIngameInstructions = new HashSet<E_IngameInstruction>();
    }
}
