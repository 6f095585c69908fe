// The AI service of the strategy game on this machine: one local stand-in server for the run (port picked
// at start), and the profile's OpenAI-like handler pointed at it instead of the address the code names.
using UnityStub;

public static class StrategyAIService
{
    public const int OpenAILikeHandlerIndex = 2;
    static LocalAIServer server;

    public static LocalAIServer Server
    {
        get
        {
            if (server == null) server = LocalAIServer.Start();
            return server;
        }
    }

    // Sets the base URL of the current profile's OpenAI-like handler (by default the local stand-in).
    public static void PointOpenAILikeHandlerAt(string baseUrl = null)
    {
        AISettings ai = MainMenuManager.currentProfile.settings.AISettings;
        if (ai.aiAPIHandlers == null || ai.aiAPIHandlers.Count <= OpenAILikeHandlerIndex) return;
        StrategyKit.Set(ai.aiAPIHandlers[OpenAILikeHandlerIndex], "baseUrl", baseUrl ?? Server.BaseUrl);
    }
}
