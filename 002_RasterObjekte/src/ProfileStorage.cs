/*
 * Reads and writes the player's profile data as one indented UTF-8 JSON file in a "Profiles"
 * folder under the persistent data path. Both Load and Save pass the data through EnsureProfiles,
 * so every profile slot that reaches callers or disk is non-null and has been initialized. Every
 * object is written with its type name, and a custom binder checks each named type on reading
 * before it is created.
 */
using System;
using System.IO;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

public static class ProfileStorage
{
    private const string ProfilesFolderName = "Profiles";
    private const string ProfilesFileName = "profiles.json";

    /// <summary>
    /// TypeNameHandling.All stores a type name on every object, so the same settings must be used
    /// for reading and writing or the names will not resolve.
    /// </summary>
    private static readonly JsonSerializerSettings JsonSettings = new JsonSerializerSettings
    {
        TypeNameHandling = TypeNameHandling.All,
        SerializationBinder = new ProfileTypesBinder()
    };

    // The file names its types; only the game's own, value types, strings and generic collections of them are created.
    private class ProfileTypesBinder : DefaultSerializationBinder
    {
        public override Type BindToType(string assemblyName, string typeName)
        {
            Type type = base.BindToType(assemblyName, typeName);
            if (!SaveArchiveStorage.IsSessionType(type))
                throw new JsonSerializationException("Profiles file references unsupported type '" + typeName + "'.");
            return type;
        }
    }

    public static string ProfilesFolderPath =>
        Path.Combine(SaveArchiveStorage.PersistentDataPath, ProfilesFolderName);

    public static string ProfilesFilePath => Path.Combine(ProfilesFolderPath, ProfilesFileName);

    /// <summary>
    /// Returns null when no profiles file exists yet, so callers must handle a first run.
    /// </summary>
    public static SaveData Load()
    {
        if (!File.Exists(ProfilesFilePath))
        {
            return null;
        }

        string json = File.ReadAllText(ProfilesFilePath, Encoding.UTF8);
        // A file holding only "null" deserializes to null, which EnsureProfiles tolerates, so Load
        // then returns null as well.
        SaveData saveData = JsonConvert.DeserializeObject<SaveData>(json, JsonSettings);
        EnsureProfiles(saveData);
        return saveData;
    }

    public static void Save(SaveData saveData)
    {
        // Creates the folder on first save, and does nothing if it already exists.
        Directory.CreateDirectory(ProfilesFolderPath);
        // Normalizing before serializing keeps null slots out of the written file.
        EnsureProfiles(saveData);

        string json = JsonConvert.SerializeObject(saveData, Formatting.Indented, JsonSettings);
        File.WriteAllText(ProfilesFilePath, json, Encoding.UTF8);
    }

    /// <summary>
    /// Fills each null slot in place. Slot 0 takes the OS user name and later slots take a numbered
    /// name, so slot 2 becomes "Profile 3". Every profile is then told whether it is the first one.
    /// </summary>
    public static void EnsureProfiles(SaveData saveData)
    {
        if (saveData?.profiles == null)
        {
            return;
        }

        for (int i = 0; i < saveData.profiles.Count; i++)
        {
            if (saveData.profiles[i] == null)
            {
                saveData.profiles[i] = new Profile(i == 0 ? Environment.UserName : $"Profile {i + 1}");
            }

            saveData.profiles[i].EnsureInitialized(i == 0);
        }
    }
}
