// The strategy map's AI parts: the AI service (the profile's OpenAI-like handler pointed at the
// local stand-in, the error popup), the prompt context, the random events every few turns with their
// window and rating, and the characters' AI messages. Prompts are the game's texts with placeholders.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Localization;
using UnityStub;
using static StrategyKit;
using static StrategyStory;

/// <summary>
/// Builds the strategy map's AI parts. It points the OpenAI-like handler, ensures an API manager
/// and finds or creates the ContextManager. Then it stores a localized playerLore prompt and sets
/// up two managers made with false, fields set by reflection, then activated: one for random events
/// with a fallback event and a window prefab, one for character messages. RatingButton keeps each
/// cloned window's rating buttons bound to that clone's own rating panel.
/// </summary>
public static class StrategyAIEvents
{
    /// <summary>
    /// The window prefab is named "Random event"; Unity names each instantiated copy with "(Clone)"
    /// appended.
    /// </summary>
    public const string EventWindow = "Random event(Clone)";

    public static void Build(GameManager gameManager, Transform canvas)
    {
        // The AI service and the prompt context are shared with the other parts of the map: made here
        // when no part has made them yet.
        StrategyAIService.PointOpenAILikeHandlerAt();
        EnsureAPIManager(canvas);
        // FindObjectsInactive.Include also finds a ContextManager that another part created
        // inactive, so none is duplicated.
        ContextManager context = Object.FindAnyObjectByType<ContextManager>(FindObjectsInactive.Include);
        if (context == null)
        {
            context = Add<ContextManager>("ContextManager");
            // gameManager is assigned only on a newly made context; an existing one keeps its own.
            Set(context, "gameManager", gameManager);
        }
        // The report template is replaced on either path; Gold gets the label "poor" at 0 and
        // "rich" at 50.
        Set(context, "resValuesInformal", new List<ResourceQuantityReportTemplate>
        {
            new ResourceQuantityReportTemplate { resource = E_Resource.Gold, maxValueString = new List<int_string> { new int_string { value = 0, name = "poor" }, new int_string { value = 50, name = "rich" } } },
        });
        // Stored under language "en", table "Prompts", key "playerLore". The braces are
        // placeholders left for the prompt code to fill.
        UnityStub.LocalizationStore.Set("en", "Prompts", "playerLore", "The land of {countryName} is ruled by {leaderName}. {leaderLore}");

        // The events manager stays inactive until its prompts, window and fallback events are all
        // set.
        EasyRandomAIEventManager events = Add<EasyRandomAIEventManager>("EasyRandomAIEventManager", null, false);
        Set(events, "gameManager", gameManager);
        Set(events, "easyRandomAIEventUIItem", BuildEventWindow());
        Set(events, "mainPrompt", Said("Prompts", "Invent a random event for the player's country. {staticStats} Recent events: {recentEvents} {playerLore}"));
        Set(events, "customOptionPrompt", Said("Prompts", "The player answers the event {EVENT_DESCRIPTION} with: {PLAYER_PROMPT}. {staticStats} {recentEvents} {playerLore}"));
        Set(events, "mainPromptJsonSchema", "");
        Set(events, "customOptionPromptJsonSchema", "");
        // A single fallback event is supplied, built by Fallback.
        events.FallbackEvents = new List<EasyRandomAIEventManager.FallbackEvent> { Fallback() };
        events.gameObject.SetActive(true);

        // Configured inactive, like the events manager, then activated at the end.
        CharacterAIEventManager characters = Add<CharacterAIEventManager>("CharacterAIEventManager", null, false);
        Set(characters, "gameManager", gameManager);
        Set(characters, "mainCharacterAIEventPrompt", Said("Prompts", "{characterName} writes to the leader. {characterInfo} {staticStats} {recentEvents} History: {dialogHistory} {playerLore}"));
        Set(characters, "mainCharacterAIEventPromptJsonSchema", "");
        Set(characters, "satisfactionLevelChangeTermLocString", Loc("UI", "Satisfaction"));
        Set(characters, "restoreHealthPointTermLocString", Loc("UI", "Health point restored"));
        Set(characters, "restoreDefencePointsTermLocString", Loc("UI", "Defence points"));
        characters.gameObject.SetActive(true);
    }

    /// <summary>
    /// Builds one localized fallback event with two options: a toll worth 5 gold and a refusal
    /// worth 0.
    /// </summary>
    static EasyRandomAIEventManager.FallbackEvent Fallback()
    {
        // Each option uses its outcome text for both the long and the short outcome description,
        // with one Gold consequence.
        EasyRandomAIEventManager.FallbackEvent.FallbackEventOptionLocilized.EasyIngamePlayerOptionLocilized Option(string name, string outcome, int gold)
        {
            return new EasyRandomAIEventManager.FallbackEvent.FallbackEventOptionLocilized.EasyIngamePlayerOptionLocilized
            {
                optionDescription = Loc("Events", name),
                optionOutcomeDescription = Loc("Events", outcome),
                optionOutcomeShortDescription = Loc("Events", outcome),
                ResourceConsequences = new List<enum_quantity<E_Resource>> { Quantity(E_Resource.Gold, gold) },
            };
        }
        return new EasyRandomAIEventManager.FallbackEvent
        {
            eventDescription = Loc("Events", "Merchants from the coast ask to pass through your land."),
            eventShortDescription = Loc("Events", "Merchants ask to pass"),
            FallbackEventOptions = new List<EasyRandomAIEventManager.FallbackEvent.FallbackEventOptionLocilized>
            {
                new EasyRandomAIEventManager.FallbackEvent.FallbackEventOptionLocilized
                {
                    option1 = Option("Let them pass for a toll", "The merchants pay the toll.", 5),
                    option2 = Option("Send them away", "The merchants leave.", 0),
                },
            },
        };
    }

    // The event window: the event, its two options and the player's own answer, then the outcome with the rating panel.
    static EasyRandomAIEvent_UIItem BuildEventWindow()
    {
        // Built inside the prefab scope so the window is a template the events manager
        // instantiates, not a scene object.
        EasyRandomAIEvent_UIItem window;
        using (Engine.Prefabs())
        {
            window = Add<EasyRandomAIEvent_UIItem>("Random event");
            // With destroyOnClose set, closing a copy of the window destroys it.
            Set(window.gameObject.AddComponent<StandartWindow>(), "destroyOnClose", true);
            // Wire runs before the Get calls below, which read the containers and
            // option3CustomText from the window.
            Wire(window);
            Transform question = Get<GameObject>(window, "eventDescriptionContainer").transform;
            Button("Option 1", question, window.Option1);
            Button("Option 2", question, window.Option2);
            // The player's own answer is an input field that takes option3CustomText as its text
            // component, reparented under it.
            TMPro.TMP_InputField answer = Add<TMPro.TMP_InputField>("Custom answer", question);
            answer.textComponent = Get<TMPro.TMP_Text>(window, "option3CustomText");
            answer.textComponent.transform.SetParent(answer.transform, false);
            Button("Custom option", question, window.CustomOption);
            Transform outcome = Get<GameObject>(window, "consequensesDescriptionContainer").transform;
            Button("Close", outcome, window.Close);
            // The rating panel is made with false, filled, and activated at the end of the scope.
            AIFeedback rating = Add<AIFeedback>("Rating", outcome, false);
            Set(rating, "aiComponent", window.gameObject);
            Set(rating, "askingForFeedbackString", Loc("UI", "Was this event good?"));
            Set(rating, "feedbackRecievedString", Loc("UI", "Thank you!"));
            Wire(rating, "goodFeedbackButton", "badFeedbackButton", "detailedFeedbackButton");
            // The three feedback buttons are assigned explicitly after Wire: two through
            // RatingButton.Make with true and false, one calling StringFeedbackButtonPressed.
            Set(rating, "goodFeedbackButton", RatingButton.Make("Good", rating, true));
            Set(rating, "badFeedbackButton", RatingButton.Make("Bad", rating, false));
            Set(rating, "detailedFeedbackButton", Button("Tell more", rating.transform, rating.StringFeedbackButtonPressed));
            rating.gameObject.SetActive(true);
        }
        return window;
    }
}

// A rating button of the event window prefab: the inspector's call with a bool argument, which a clone
// of the window keeps pointing at its own rating panel.
public class RatingButton : MonoBehaviour
{
    /// <summary>
    /// The panel this button reports to, set by Make to the panel the button was created under.
    /// </summary>
    public AIFeedback rating;
    /// <summary>
    /// The value passed to BooleanFeedbackButtonPressed: true for "Good", false for "Bad".
    /// </summary>
    public bool good;

    public void Press() { rating.BooleanFeedbackButtonPressed(good); }

    /// <summary>
    /// Creates a Button under the panel, adds a RatingButton holding the panel and the value, and
    /// listens with Press. A copy of the window then has buttons pointing at its own panel.
    /// </summary>
    public static UnityEngine.UI.Button Make(string name, AIFeedback rating, bool good)
    {
        UnityEngine.UI.Button button = StrategyKit.Add<UnityEngine.UI.Button>(name, rating.transform);
        RatingButton call = button.gameObject.AddComponent<RatingButton>();
        call.rating = rating;
        call.good = good;
        button.onClick.AddListener(call.Press);
        return button;
    }
}
