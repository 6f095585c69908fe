/*
 * Base for AI providers: it keeps an API key in either a JSON-serialized field or a JSON-ignored
 * temporary field, chosen by a flag. It also declares a coroutine that sends a prompt and reports
 * an (isError, text) pair to a callback. ApiKey reads and writes whichever field the flag selects,
 * and toggling the flag moves the key between the two fields, so the key leaves or rejoins the
 * saved JSON.
 */
using System.Collections;
using Newtonsoft.Json;
using UnityEngine;
using Newtonsoft.Json;
using System;
using UnityEngine.Networking;
using System.Collections.Generic;

public abstract class AIAPIHandler
{
    [JsonProperty] protected string apiKey = null;
    [JsonProperty] bool allowAPIKeySerialization = true;
    [JsonIgnore] protected string apiKeyTemporary = null;

    public AIAPIHandler() { }

    protected AIAPIHandler(string apiKey)
    {
        ApiKey = apiKey;
    }

    /// <summary>
    /// True when either field holds a key, whatever the flag says.
    /// </summary>
    [JsonIgnore] public virtual bool IsAPIKeySet => !string.IsNullOrEmpty(apiKey) || !string.IsNullOrEmpty(apiKeyTemporary);

    [JsonIgnore]
    public bool AllowAPIKeySerialization
    {
        get => allowAPIKeySerialization;
        set
        {
            allowAPIKeySerialization = value;

            // Turning serialization off parks the key in the ignored field and nulls the
            // serialized one, so Newtonsoft writes no key.
            if (!allowAPIKeySerialization)
            {
                apiKeyTemporary = apiKey;
                apiKey = null;
            }
            else
            {
                apiKey = apiKeyTemporary;
            }
        }
    }

    [JsonIgnore]
    public string ApiKey
    {
        get => allowAPIKeySerialization ? apiKey : apiKeyTemporary;
        set
        {
            if (allowAPIKeySerialization)
            {
                apiKey = value;
            }
            else
            {
                apiKeyTemporary = value;
            }
        }
    }

    public bool TrySetAPIKeyFromEnvironmentVariables(string environmentVariablesName)
    {
        // Reads the user-scope variable; when it is absent, the key becomes null and this returns
        // the state of any other stored key.
        ApiKey = Environment.GetEnvironmentVariable(environmentVariablesName, EnvironmentVariableTarget.User);

        return IsAPIKeySet;
    }

    /// <summary>
    /// Subclasses call answerRecieved with true for errors and false with the answer text.
    /// </summary>
    public abstract IEnumerator CallAPI(string prompt, Action<bool, string> answerRecieved, string structuredOutputJsonSchema = null);
}
