/*
 * Serializable metadata for one save: its IDs, name, timestamps and versions, paths to its session
 * data and screenshot, and its active mods.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class SaveGameManifest
{
    public string saveId;
    public string saveName;
    public string profileId;
    public string lastSaveDateTime;
    public string createdDateTime;
    public string lastSaveGameVersion;
    public int saveSchemaVersion;
    public string sessionDataPath;
    public string screenshotPath;
    public List<ActiveModReference> additionalContent = new List<ActiveModReference>();
}
