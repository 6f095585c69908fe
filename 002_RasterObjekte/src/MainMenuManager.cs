using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Localization.Settings;
using UnityEngine.SceneManagement;

/// <summary>
/// The main menu: loads the profiles, keeps the chosen profile, and starts a new game or a saved
/// one on the map scene. Its static members serve every scene.
/// </summary>
public class MainMenuManager : MonoBehaviour
{
    public static SaveData saveData;
    public static Profile currentProfile;
    /// <summary>
    /// The saved session the map scene loads; null there starts a new game.
    /// </summary>
    public static GameSession sessionToLoad;

    [SerializeField] private string mapSceneName = "StrategyMap";
    [SerializeField] private Transform modList;
    [SerializeField] private ModPreviewItem modPreviewItemPrefab;

    private void Awake()
    {
        LoadProfiles();
        ModManager.CleanupUnusedModCache(saveData);
    }

    /// <summary>
    /// The menu music, and the language saved with the profiles once the locales are ready.
    /// </summary>
    private IEnumerator Start()
    {
        MusicManager.Instance.RequestMusic(MusicManager.Instance.mainMenuMusic);
        yield return LocalizationSettings.InitializationOperation;
        LocalizationSettings.SelectedLocale = LocalizationSettings.AvailableLocales.Locales[(int)saveData.language];
        LocalizationManager.Instance?.ChangeLanguage(saveData.language);
    }

    /// <summary>
    /// UI button: lists the archives of the Mods folder for the next new game, the chosen ones ticked.
    /// </summary>
    public void ShowMods()
    {
        ClearPhysicalList<ModPreviewItem>(modList.gameObject);
        List<string> selected = ModManager.GetSelectedModsForNextNewSession();
        foreach (DiscoveredMod mod in ModManager.DiscoverModsForSelection())
        {
            Instantiate(modPreviewItemPrefab, modList).Create(mod, selected.Contains(mod.ModId));
        }
    }

    /// <summary>
    /// Reads the profiles from disk, or makes the first one, and selects the last used profile.
    /// </summary>
    public static void LoadProfiles()
    {
        saveData = ProfileStorage.Load();
        if (saveData == null || saveData.profiles == null || saveData.profiles.Count == 0)
        {
            saveData = new SaveData { profiles = new List<Profile> { new Profile(System.Environment.UserName) }, lastProfile = 0 };
            ProfileStorage.EnsureProfiles(saveData);
        }
        if (saveData.lastProfile < 0 || saveData.lastProfile >= saveData.profiles.Count) saveData.lastProfile = 0;
        currentProfile = saveData.profiles[saveData.lastProfile];
    }

    /// <summary>
    /// UI button: a new game on the map scene.
    /// </summary>
    public void NewGame()
    {
        sessionToLoad = null;
        SceneManager.LoadScene(mapSceneName);
    }

    /// <summary>
    /// UI button: continue a saved game on the map scene.
    /// </summary>
    public void LoadGame(SaveGameDescriptor descriptor)
    {
        GameSession session = SaveArchiveStorage.LoadGameSession(descriptor);
        if (session == null)
        {
            Debug.LogWarning("The save cannot be loaded.");
            return;
        }
        sessionToLoad = session;
        SceneManager.LoadScene(mapSceneName);
    }

    /// <summary>
    /// Writes the profiles and settings to disk.
    /// </summary>
    public static void SaveSessions()
    {
        if (saveData == null) return;
        ProfileStorage.Save(saveData);
    }

    /// <summary>
    /// Queues a save of the running game under the current profile, with its last screenshot.
    /// </summary>
    public static void SaveCurrentGameSession()
    {
        if (GameManager.Instance == null || GameManager.Instance.gameSession == null) return;
        SaveArchiveStorage.QueueSaveGameSession(GameManager.Instance.gameSession, currentProfile?.ProfileId, currentProfile?.LastSessionScreenshot);
    }

    /// <summary>
    /// Destroys every child of the parent that carries a T (the rows of a list before it is built again).
    /// </summary>
    public static void ClearPhysicalList<T>(GameObject parent) where T : Component
    {
        foreach (T item in parent.GetComponentsInChildren<T>(true))
        {
            if (item.gameObject != parent) Destroy(item.gameObject);
        }
    }
}
