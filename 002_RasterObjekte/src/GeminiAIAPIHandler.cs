/*
 * Sends a prompt to the Gemini generateContent REST endpoint with the key in the query string and
 * returns the first candidate's text. The body is built from small serializable classes through
 * JsonUtility, and the reply is parsed back into a matching class tree. The text is stripped of
 * markdown json fences and one outer bracket pair before it goes to the callback with isError
 * false. Every failure reaches the callback with isError true and then ends the coroutine.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Networking;
using System.Text;
using System;
using Newtonsoft.Json;

public class GeminiAIAPIHandler : AIAPIHandler
{
    /// <summary>
    /// Prepended to the endpoint; left empty, it leaves the URL unchanged.
    /// </summary>
    const string urlPrefix = "";

    const string geminiApiUrl = urlPrefix + "https://generativelanguage.googleapis.com/v1beta/models/gemini-2.5-flash:generateContent";

    public GeminiAIAPIHandler() : base() { }

    public GeminiAIAPIHandler(string apiKey) : base(apiKey) { }

    public override IEnumerator CallAPI(string prompt, Action<bool, string> answerRecieved, string structuredOutputJsonSchema = null)
    {
        // Falls back to the GEMINI_API_KEY user variable; if that also fails, no request is sent.
        if (!IsAPIKeySet)
        {
            Debug.LogError("API key not set in Settings. Trying to find GEMINI_API_KEY environment variable.");
            if (!TrySetAPIKeyFromEnvironmentVariables("GEMINI_API_KEY"))
            {
                answerRecieved(true, "API key not set in Settings nor found in environment variables by the name GEMINI_API_KEY.");
                yield break;
            }
        }

        // Uses the serialized key when non-empty, otherwise the temporary one, whatever the
        // serialization flag is.
        string apiUrl = urlPrefix + "https://generativelanguage.googleapis.com/v1beta/models/gemini-2.5-flash:generateContent?key=" + (string.IsNullOrEmpty(apiKey) ? apiKeyTemporary : apiKey);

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

        // JsonUtility writes public fields, giving
        // {"contents":[{"parts":[{"text":...}],"role":"user"}],...}.
        var json = JsonUtility.ToJson(requestBodyData);
        
        var request = new UnityWebRequest(apiUrl, "POST");
        var bodyRaw = Encoding.UTF8.GetBytes(json);

        request.uploadHandler = new UploadHandlerRaw(bodyRaw);
        request.downloadHandler = new DownloadHandlerBuffer();
        request.SetRequestHeader("Content-Type", "application/json");

        // Suspends until the request finishes, so callers must run this through StartCoroutine.
        yield return request.SendWebRequest();

        if (request.result == UnityWebRequest.Result.Success)
        {
            var responseText = request.downloadHandler.text;

            Debug.Log("Response: " + responseText);

            string answer = "";

            GeminiApiResponse response =  JsonUtility.FromJson<GeminiApiResponse>(responseText);

            // Each level is null- and count-checked because JsonUtility leaves absent fields null;
            // a reply without text is reported as a parsing error.
            if (response?.candidates != null && response.candidates.Count > 0
                && response.candidates[0].content?.parts != null && response.candidates[0].content.parts.Count > 0
                && response.candidates[0].content.parts[0].text != null)
            {
                answer = response.candidates[0].content.parts[0].text;

                if (answer.StartsWith("```json") && answer.EndsWith("```"))
                {
                    // Drops the 7-character opening fence and the 3-character closing one; for
                    // example, "```json{}```" (12 chars) becomes Substring(7, 2) = "{}".
                    answer = answer.Substring(7, answer.Length - 10);
                }
            }
            else
            {
                answerRecieved(true, "Parsing Error (No candidates found in the API response)");
                yield break;
            }

            // Removes fences left anywhere else, such as ones after leading whitespace that the
            // check above missed.
            answer = answer.Replace("```json", "").Replace("```", "");

            // На всякий случай чистим "[" и "]", если есть
            if (answer.StartsWith("[") && answer.EndsWith("]"))
            {
                // Only the outer pair is removed, so brackets inside the object stay.
                answer = answer.Substring(1, answer.Length - 2);
            }

            // The cleaned text is passed on unparsed; callers decode the JSON.
            answerRecieved(false, answer);
        }
        else
        {
            // A transport or HTTP failure passes both the error and the body returned by the
            // server.
            answerRecieved(true, "Error: " + request.error + "\nResponse: " + request.downloadHandler.text);
        }
    }

    /// <summary>
    /// Request shape; generationConfig is not assigned before sending.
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
        /// <summary>
        /// Every content block is sent with the user role.
        /// </summary>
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
    /// Only the path candidates[].content.parts[].text is mapped; JsonUtility skips every other
    /// field of the reply.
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

        /// <summary>
        /// These nested Content and Part types are separate from the request types above and hold
        /// only what is read.
        /// </summary>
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
