/*
 * Same Gemini call and answer cleanup as the direct handler, but it posts to a fixed proxy
 * endpoint and authenticates through an X-Api-Key header instead of a key in the URL. IsAPIKeySet
 * is forced true, so nothing blocks a call for want of a stored key. The request and response
 * classes repeat the direct handler's shapes.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Networking;
using System.Text;
using Newtonsoft.Json;
using System;

public class GeminiAIAPIHandlerProxy : AIAPIHandler
{
    /// <summary>
    /// Proxy endpoint; the model is not named in this URL.
    /// </summary>
    const string geminiApiUrl = "https://gemini-proxy.example/gemini";
    /// <summary>
    /// Prefixed to the endpoint; JsonIgnore keeps these fields out of saved settings.
    /// </summary>
    [JsonIgnore] string proxyPrefix = "";
    [JsonIgnore] string overridedAPIKey = "";

    public GeminiAIAPIHandlerProxy() : base() { }

    public GeminiAIAPIHandlerProxy(string apiKey) : base(apiKey) { }

    public override IEnumerator CallAPI(string prompt, Action<bool, string> answerRecieved, string structuredOutputJsonSchema = null)
    {
        // No key is checked or loaded here, unlike the direct handler.
        string apiUrl = proxyPrefix + geminiApiUrl;

        // Create request body
        RequestBody requestBodyData = new RequestBody
        {
            contents = new Content[]
            {
                new Content
                {
                    parts = new Part[]
                    {
                        new Part { text = prompt }
                    }
                }
            },
        };

        var json = JsonUtility.ToJson(requestBodyData);

        var request = new UnityWebRequest(apiUrl, "POST");
        var bodyRaw = Encoding.UTF8.GetBytes(json);

        request.uploadHandler = new UploadHandlerRaw(bodyRaw);
        request.downloadHandler = new DownloadHandlerBuffer();
        // The header value is a fixed literal; the inherited ApiKey is not read.
        request.SetRequestHeader("X-Api-Key", "YOUR_PROXY_API_KEY");
        request.SetRequestHeader("Content-Type", "application/json");

        yield return request.SendWebRequest();

        if (request.result == UnityWebRequest.Result.Success)
        {
            var responseText = request.downloadHandler.text;

            Debug.Log("Response: " + responseText);

            string answer = "";

            GeminiApiResponse response = JsonUtility.FromJson<GeminiApiResponse>(responseText);

            // Unlike the direct handler, this also null-checks the candidate and part elements
            // themselves.
            if (response?.candidates != null && response.candidates.Count > 0
                && response.candidates[0]?.content?.parts != null && response.candidates[0].content.parts.Count > 0
                && response.candidates[0].content.parts[0]?.text != null)
            {
                answer = response.candidates[0].content.parts[0].text;

                if (answer.StartsWith("```json") && answer.EndsWith("```"))
                {
                    // Example: "```json[1]```" (13 chars) becomes Substring(7, 3) = "[1]".
                    answer = answer.Substring(7, answer.Length - 10);
                }
            }
            else
            {
                answerRecieved(true, "Parsing Error (No candidates found in the API response)");
                yield break;
            }

            // Removes any fences left after the prefix check.
            answer = answer.Replace("```json", "").Replace("```", "");

            // На всякий случай чистим "[" и "]", если есть
            if (answer.StartsWith("[") && answer.EndsWith("]"))
            {
                // Only the outer pair is removed, so brackets inside the object stay.
                answer = answer.Substring(1, answer.Length - 2);
            }

            // Success hands the cleaned text to the callback with isError false.
            answerRecieved(false, answer);
        }
        else
        {
            // Non-success results report the request error plus the server body.
            answerRecieved(true, "Error: " + request.error + "\nResponse: " + request.downloadHandler.text);
        }
    }

    /// <summary>
    /// Always true, so the base key fields never decide whether this provider is usable.
    /// </summary>
    public override bool IsAPIKeySet => true;
    
    /// <summary>
    /// Request classes for JsonUtility; generationConfig is left unset by CallAPI.
    /// </summary>
    [System.Serializable]
    public class RequestBody
    {
        public Content[] contents;
        public GenerationConfig generationConfig;
    }

    [System.Serializable]
    public class Content
    {
        public Part[] parts;
        public string role = "user";
    }

    [System.Serializable]
    public class Part
    {
        public string text;
    }

    [System.Serializable]
    public class GenerationConfig
    {
        public string response_mime_type = "application/json";
    }


    /// <summary>
    /// Maps only the first candidate's text path; other reply fields are dropped when parsing.
    /// </summary>
    [System.Serializable]
    public class GeminiApiResponse
    {
        public System.Collections.Generic.List<Candidate> candidates;

        [System.Serializable]
        public class Candidate
        {
            public Content content;
        }

        [System.Serializable]
        public class Content
        {
            public System.Collections.Generic.List<Part> parts;
        }

        [System.Serializable]
        public class Part
        {
            public string text;
        }
    }
}
