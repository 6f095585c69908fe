// Strategy game: a prompt sent through APIManager to the AI service (the local stand-in
// behind the OpenAI-like handler) comes back parsed; a failing request shows the service's error.
using Xunit;

public class StrategyAIServiceTests
{
    /// <summary>
    /// The schema limits the answer to an event description and a first option whose consequences
    /// change Gold only, by a whole number from 1 to 9; the checks after parsing expect exactly
    /// those fields and bounds.
    /// </summary>
    const string EventSchema = "{\"type\":\"object\",\"properties\":{\"eventDescription\":{\"type\":\"string\"},"
        + "\"option1\":{\"type\":\"object\",\"properties\":{\"optionName\":{\"type\":\"string\"},\"ResourceConsequences\":{\"type\":\"array\","
        + "\"items\":{\"type\":\"object\",\"properties\":{\"resourceToChange\":{\"enum\":[\"Gold\"]},\"changesQuantity\":{\"type\":\"integer\",\"minimum\":1,\"maximum\":9}}}}}}}}";

    [Fact]
    public void PromptIsAnsweredAndParsedAndAFailureShowsItsMessage()
    {
        Host host = new Host("StrategyMenu");
        host.Run("click Canvas/Open settings", "click Canvas/Settings/AI/Providers/OpenAI-like");
        // Clicking the OpenAI-like provider in the settings is what selects its handler, so every
        // request below goes through it.
        Assert.Equal(StrategyAIService.OpenAILikeHandlerIndex, MainMenuManager.currentProfile.settings.AISettings.SelectedAIAPIHandler);

        // isError starts as null, so a callback that never ran leaves null, which Assert.False and
        // Assert.True both reject.
        bool? isError = null;
        string answer = null;
        APIManager.Instance.RequestAITextHelp("A storm hits the coast. The farmers ask for grain.", (e, a) => { isError = e; answer = a; }, EventSchema);
        // The request is answered while frames run; only then has the callback filled isError and
        // answer.
        host.Run("frames 2");
        Assert.False(isError);
        EasyIngameEvent parsed = APIManager.GetParsedObject<EasyIngameEvent>(answer);
        // The expected texts are the prompt's two sentences without their full stops.
        Assert.Equal("A storm hits the coast", parsed.eventDescription);
        Assert.Equal("The farmers ask for grain", parsed.option1.optionName);
        Assert.Equal(E_Resource.Gold, parsed.option1.ResourceConsequences[0].resourceToChange);
        Assert.InRange(parsed.option1.ResourceConsequences[0].changesQuantity, 1, 9);

        // With the handler pointed at an endpoint the service does not serve, the callback gets
        // the error flag and the service's own message as its answer.
        StrategyAIService.PointOpenAILikeHandlerAt(StrategyAIService.Server.BaseUrl + "/missing");
        isError = null;
        APIManager.Instance.RequestAITextHelp("Anything.", (e, a) => { isError = e; answer = a; }, EventSchema);
        host.Run("frames 2");
        Assert.True(isError);
        // The failure text goes to the AI error panel, and the checks read it back from there.
        APIManager.Instance.ShowErrorMessage(answer);
        string shown = host.Run("show \"Canvas/AI error\"");
        Assert.Contains("AI error [on]", shown);
        Assert.Contains("\"Unexpected endpoint. Only POST /v1/completions is served.\"", shown);
        // After 430 frames the panel has hidden itself again.
        host.Run("frames 430");
        Assert.False(host.Find("Canvas/AI error").activeSelf);
    }
}
