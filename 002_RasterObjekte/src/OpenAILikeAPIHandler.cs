using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.Networking;

/// <summary>
/// Sends prompts to an OpenAI-compatible completions endpoint and passes the cleaned reply text to
/// a callback whose first argument is true on error.
/// </summary>
public class OpenAILikeAPIHandler : AIAPIHandler
{
    [JsonProperty] protected string baseUrl;
    string openaiCompletionsUrl = "/v1/completions";
    public OpenAILikeAPIHandler() { }
    
    /// <summary>
    /// Trailing slashes are trimmed so that appending the "/v1/completions" path never produces a
    /// double slash.
    /// </summary>
    public OpenAILikeAPIHandler(string apiKey = "", string baseUrl = "http://127.0.0.1:1234") : base(apiKey) {
        //URL should not end with slash!
        this.baseUrl = baseUrl.TrimEnd('/');
    }

    // We ignore the key because baseUrl is enough
    // The base class 'string apiKey' property is inherited, but we're ignoring it.
    [JsonIgnore] public override bool IsAPIKeySet => true;
    
    /// <summary>
    /// Runs as a coroutine, and the callback fires once per call, after the request finishes.
    /// </summary>
    public override IEnumerator CallAPI(string prompt, Action<bool, string> answerReceived,
        string structuredOutputJsonSchema = null)
    {
        string url = baseUrl + openaiCompletionsUrl;
        
        // Native Lua/LM Studio structured output format is slightly different from cloud OpenAI
        var requestBody = new JObject {
            ["model"] = "your-model-name",
            ["prompt"] = prompt,
            ["max_tokens"] = 512,
            ["temperature"] = 0.5f
        };

        if (!string.IsNullOrEmpty(structuredOutputJsonSchema))
        {
            // The schema string must be valid JSON, because JObject.Parse throws before any
            // request is sent if it is not.
            requestBody["response_format"] = new JObject
            {
                ["type"] = "json_schema",
                ["json_schema"] = new JObject
                {
                    ["name"] = "GameEventSchema",
                    ["schema"] = JObject.Parse(structuredOutputJsonSchema)
                }
            };
        }

        UnityWebRequest req = new UnityWebRequest(url, "POST")
        {
            uploadHandler = new UploadHandlerRaw(Encoding.UTF8.GetBytes(requestBody.ToString(Formatting.None))),
            downloadHandler = new DownloadHandlerBuffer()
        };
        req.SetRequestHeader("Content-Type", "application/json");
        // The header is sent even though IsAPIKeySet always reports true, so an empty key yields
        // "Bearer " with nothing after it. ApiKey also finds a key kept out of the save.
        req.SetRequestHeader("Authorization", "Bearer " + ApiKey);

        yield return req.SendWebRequest();

        if (req.result != UnityWebRequest.Result.Success)
        {
            // On failure the callback gets the raw response body rather than req.error, so
            // ShowErrorMessage can try to pull out error.message.
            UnityEngine.Debug.LogError("OpenAI-like API Error: " + req.error + "\n" + req.downloadHandler.text);
            // Pass the raw JSON response up so the parser can extract the 'message' field
            answerReceived?.Invoke(true, req.downloadHandler.text);
            yield break;
        }
        
        // If the body is not a JSON object, the text stays null and the error callback below runs.
        string generatedText = null;
        try { generatedText = ExtractOpenAIText(req.downloadHandler.text); } catch (JsonException) { }
        // =========================================================================
        // START: REASONING MODEL FILTER LOGIC
        // This detects models like gpt-oss:20b that output their thoughts in the
        // 'content' field before the actual JSON answer.
        // =========================================================================
        
        // Check if the beginning of the text contains the reasoning channel tags
        if (generatedText != null && generatedText.StartsWith("<|channel|>analysis<|message|>"))
        {
            // Look for the tag the model uses when it's actually going to generate the JSON
            string finalChannelTag = "<|start|>assistant<|channel|>final<|message|>";
            // The last final-channel tag is used, so any earlier final tags stay part of the
            // discarded text.
            int finalTagIndex = generatedText.LastIndexOf(finalChannelTag, StringComparison.Ordinal); // LastIndexOf handles multi-turn models
            
            // When no final tag is found, the whole text is kept, reasoning included.
            if (finalTagIndex >= 0)
            {
                // Keep ONLY the text that came after the reasoning block
                generatedText = generatedText.Substring(finalTagIndex + finalChannelTag.Length);
            }
        }
        // =========================================================================
        // END: REASONING MODEL FILTER LOGIC
        // =========================================================================
        
        if (generatedText != null && generatedText.Contains("```json"))
        {
            // The json fence is removed before the bare fence so that no "json" word is left
            // behind.
            generatedText = generatedText.Replace("```json", "");
            generatedText = generatedText.Replace("```", "");
        }
        
        if (!string.IsNullOrEmpty(generatedText))
        {
            answerReceived?.Invoke(false, generatedText.Trim());
        }
        else
        {
            Debug.LogError("OpenAI-like API: failed to parse response.");
            // Reached for a null or empty reply, so the error callback can receive null here.
            answerReceived?.Invoke(true, generatedText);
        }
    }
    
    /// <summary>
    /// Prefers the chat shape choices[0].message.content and falls back to the completions shape
    /// choices[0].text.
    /// </summary>
    static string ExtractOpenAIText(string rawJson) {
        var root = Newtonsoft.Json.Linq.JObject.Parse(rawJson);
        
        // OpenAI returns the object inside a 'choices' array, so we must specify [0]
        var messageToken = root.SelectToken("choices[0].message.content") ?? 
                           root.SelectToken("choices[0].text");

        if (messageToken == null) {
            return null; // Can't find the AI's response
        }
        // This returns null when the content token is a JSON null.
        return messageToken.Value<string>();
    }
}
