using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using TMPro;
using UnityEngine;

/// <summary>
/// This class does common AI API things:
/// - Send request by <see cref="IAIAnswerRecievable"/> RequestAITextHelp method
/// - Parsing of the received answer to the requested type
/// - And displaying API errors
/// </summary>
public class APIManager : MonoBehaviour
{

    /// <summary>
    /// The instance is assigned in Awake, so other objects' Awake and Start calls already find it.
    /// </summary>
    static APIManager instance;

    public static APIManager Instance => instance;

    [SerializeField] private GameObject errorMessage;
    [SerializeField] private TMP_Text errorText;
    [SerializeField] private float messageDuration = 7f;
    
    void Start()
    {
    }

    private void Awake()
    {
        instance = this;
    }


    public void RequestAITextHelp(string prompt, System.Action<bool, string> answerRecieved, string structuredOutputJsonSchema = null)
    {
        
        Debug.LogWarning("Running AI API... Prompt:\n"+prompt);
        // Which handler is used comes from the current profile's AI settings at call time, and the
        // coroutine runs on this MonoBehaviour.
        StartCoroutine(MainMenuManager.currentProfile.settings.AISettings.GetCurrentAIAPIHandler().CallAPI(prompt, answerRecieved, structuredOutputJsonSchema));
        

    }
    
    /// <summary>
    /// Returns default, which is null for classes, both when deserialization throws and when the
    /// text is "null", so callers only need a null check.
    /// </summary>
    public static T GetParsedObject<T>(string answer)
    {
        T res = default;
        try
        {
            Debug.Log("Parsing to \""+typeof(T)+"\" the following string:\n"+answer);
            res = JsonConvert.DeserializeObject<T>(answer);
        }
        catch (System.Exception e)
        {
            Debug.LogException(e);
            return default;
        }
        
        return res;

    }
    
    public void ShowErrorMessage(string message)
    {

        // Errors are silently dropped while AI is disabled in the profile settings.
        if (!MainMenuManager.currentProfile.settings.AISettings.IsEnabled)
        {
            return;
        }
        
        // Try to clean up massive JSON block responses
        try {
            // Skips everything up to the first newline, and when there is no newline IndexOf
            // returns -1, so the whole message is parsed.
            string bodyJson = message.Substring(message.IndexOf('\n') + 1);
            bodyJson = bodyJson.Replace("Response: ", "");
            var errorObj = JObject.Parse(bodyJson);
            // If error.message is missing, the original text is kept, and any parse failure also
            // keeps it.
            message = errorObj.SelectToken("error.message")?.ToString() ?? message;
        } catch (System.Exception) { 
            // Leave as is if not parseable
        }
        
        errorMessage.SetActive(true);
        errorText.text = message;
        // Each new error resets the hide timer, so the popup stays up for messageDuration after
        // the latest error.
        CancelInvoke("HideErrorMessage");
        Invoke("HideErrorMessage", messageDuration);

    }

    public void HideErrorMessage()
    {
        
        errorMessage.SetActive(false);

    }
        
}
