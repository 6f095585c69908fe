/*
 * Serializable record of one active mod: its id, name, version, content hash, archive paths and
 * active character ids.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class ActiveModReference
{
    public string modId;
    public string displayName;
    public string version;
    public string contentHash;
    public string sourceArchivePath;
    public string cachedArchivePath;
    public List<string> activeCharacterIds = new List<string>();
}
