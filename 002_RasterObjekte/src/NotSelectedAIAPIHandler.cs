/*
 * Provider used when no AI backend is chosen: CallAPI sends nothing and at once logs and reports
 * an error through the callback.
 */
using System;
using System.Collections;
using UnityEngine;

public class NotSelectedAIAPIHandler : AIAPIHandler
{
    public NotSelectedAIAPIHandler() : base() { }
    public NotSelectedAIAPIHandler(string apiKey) : base(apiKey) { }

    public override IEnumerator CallAPI(string prompt, Action<bool, string> answerRecieved, string structuredOutputJsonSchema = null)
    {
        Debug.LogError("AI API Provider Not Selected");
        answerRecieved(true, "AI API Provider Not Selected");

        yield break;
    }
}
