/*
 * Groups a profile's AI and audio settings. The constructors stay empty so deserialization can
 * fill the fields, and CreateSettigs must be called to build fresh defaults. AISettings.Create
 * adds four handlers and selects one by its index in aiAPIHandlers; index 0 counts as disabled.
 */
using System.Collections.Generic;

public class Settings
{
    public AISettings AISettings;    
    public AudioSettings audioSettings;

    public Settings() { }   

    public void CreateSettigs()
    {
        AISettings = new AISettings();
        AISettings.Create();

        audioSettings = new AudioSettings();
        audioSettings.Create();
    }
}

public class AudioSettings
{
    public void Create()
    {

    }

    /// <summary>
    /// Each volume starts at full level, 1f.
    /// </summary>
    public float soundsVolume = 1f;
    public float dialogsVolume = 1f;
    public float musicVolume = 1f;
}

public class AISettings
{
    [Newtonsoft.Json.JsonProperty]
    public List<AIAPIHandler> aiAPIHandlers;
    [Newtonsoft.Json.JsonProperty]
    private int selectedAIAPIHandler;

    public AISettings() { }

    public void Create()
    {
        aiAPIHandlers = new List<AIAPIHandler>();
        aiAPIHandlers.Add(new NotSelectedAIAPIHandler(""));
        aiAPIHandlers.Add(new GeminiAIAPIHandler("YOUR_GEMINI_API_KEY")); 
        aiAPIHandlers.Add(new OpenAILikeAPIHandler("da", "http://127.0.0.1:1234"));
        aiAPIHandlers.Add(new GeminiAIAPIHandlerProxy(""));

        // Selects the fourth of the four handlers added above.
        selectedAIAPIHandler = 3;
    }

    [Newtonsoft.Json.JsonIgnore]
    public bool IsEnabled
    {
        // Index 0 means disabled; with four handlers, only 1 to 3 enable AI.
        get { return SelectedAIAPIHandler > 0 && SelectedAIAPIHandler < aiAPIHandlers.Count; }
    }

    [Newtonsoft.Json.JsonIgnore]
    public int SelectedAIAPIHandler 
    { 
        get { return selectedAIAPIHandler; }
        set
        {
            // Out-of-range values are reset to 0 instead of clamped; with four handlers, both -2
            // and 4 become 0.
            selectedAIAPIHandler = value;
            if(selectedAIAPIHandler <= 0)
            {
                selectedAIAPIHandler = 0;
            }
            if(selectedAIAPIHandler >= aiAPIHandlers.Count)
            {
                selectedAIAPIHandler = 0;
            }
        }
    }

    public AIAPIHandler GetCurrentAIAPIHandler()
    {
        // Checks the raw field because deserialized data skips the setter's range checks.
        if(selectedAIAPIHandler < 0 || selectedAIAPIHandler >= aiAPIHandlers.Count)
        {
            return aiAPIHandlers[0];
        }
        else
        {
            return aiAPIHandlers[selectedAIAPIHandler];
        }
    }
}
