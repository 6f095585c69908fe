/*
 * Schedules and supplies random events turn by turn. On a new turn it first shows a queued pending
 * event. Otherwise, once the scheduled turn is reached, it either queues an unused localized
 * fallback event or asks the AI API for one. Parsed answers are queued, and failed ones fall back
 * to the local list. Queued events are displayed only by a later NewTurn call through ShowEvent,
 * which spawns the UI item that applies the choice. The next request turn is kept in the game
 * session, not in this component.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Localization;
using UnityEngine.Localization.SmartFormat.PersistentVariables;
using UnityEngine.UI;

public class EasyRandomAIEventManager : MonoBehaviour, IAIAnswerRecievable
{
    public static EasyRandomAIEventManager Instance { get; private set; }
    [SerializeField] private bool easyRandomAIEventAllowed = true;
    [SerializeField] private GameManager gameManager;
    [SerializeField] private EasyRandomAIEvent_UIItem easyRandomAIEventUIItem;

    [Header("Fallback")]
    [SerializeField] private List<string> fallbackEventJSONStrings = new List<string>();
    [field: SerializeField] public List<FallbackEvent> FallbackEvents { get; set; }
    [SerializeField] private List<EasyIngameEvent> fallbackEventObjects = new List<EasyIngameEvent>();
    public List<EasyIngameEvent> FallbackEventObjects
    {
        get { return fallbackEventObjects; }
        set { fallbackEventObjects = value; }
    }

    [Header("Prompts")]
    [SerializeField] private LocalizedString mainPrompt;
    [SerializeField] private string mainPromptJsonSchema;
    [SerializeField] private LocalizedString customOptionPrompt;
    [SerializeField] private string customOptionPromptJsonSchema;
    public LocalizedString CustomOptionPrompt { get { return customOptionPrompt; } }
    public string CustomOptionPromptJsonSchema { get { return customOptionPromptJsonSchema; } }
    [Header("Friquency")]
    [SerializeField] private int minTurnIncluded = 4;
    [SerializeField] private int maxTurnExcluded = 11;

    private void Awake()
    {
        Instance = this;
    }
    private void Start()
    {
        gameManager.newTurn.AddListener(NewTurn);
    }
    private void NewTurn(int turnNumber)
    {
        if (!easyRandomAIEventAllowed)
        {
            return;
        }

        // -1 marks a session with no schedule yet. The first schedule lands 1 to 3 turns ahead,
        // because integer Random.Range excludes its maximum.
        if (gameManager.gameSession.expectedEventRequestTurn == -1)
        {
            SetExpectedEventRequestTurn(1, 4);
            return;
        }

        if (gameManager.gameSession.GetCurrentCountry.Regions.Count == 0)
        {
            return;
        }

        // A pending event is shown instead of requesting a new one, and the schedule restarts from
        // the current move.
        if (gameManager.gameSession.GetCurrentCountry.easyRandomEventData.PendingEasyRandomEvents.Count > 0) //display pending
        {
            ShowEvent(gameManager.gameSession.GetCurrentCountry.easyRandomEventData.PendingEasyRandomEvents[0]);
            SetExpectedEventRequestTurn();
            return;
        }

        if (turnNumber >= gameManager.gameSession.expectedEventRequestTurn)
        {
            // If the weighted decision passes and an unused fallback event is queued, the method
            // returns without rescheduling. The next turn then shows that event through the
            // pending branch above, which does reschedule. If no fallback is left, it falls
            // through to the API request.
            if (Leader.MakeProbabilityWeightedDecision(70))
            {
                if (RunFallbackLogic())
                    return;
            }
            RequestAPI();
            SetExpectedEventRequestTurn();
        }
        else
            Debug.Log("expectedEventRequestTurn = " + gameManager.gameSession.expectedEventRequestTurn);
    }
    public void SetExpectedEventRequestTurn(int overridedMinTurnIncluded, int overridedMaxTurnExcluded)
    {
        // With the defaults 4 and 11 and a current move of 7, the next request turn is 11 to 17,
        // since the maximum is excluded.
        gameManager.gameSession.expectedEventRequestTurn = gameManager.gameSession.CurrentMove + Random.Range(overridedMinTurnIncluded, overridedMaxTurnExcluded);
    }
    public void SetExpectedEventRequestTurn()
    {
        SetExpectedEventRequestTurn(minTurnIncluded, maxTurnExcluded);
    }
    public void RequestAPI()
    {
        // Fills the smart variables of the shared mainPrompt before formatting, so the text
        // carries the current stats, recent events and player lore.
        ContextManager.Instance.GetCommonContextInfo(out string staticStats, out string recentEvents);

        mainPrompt["staticStats"] = new StringVariable { Value = staticStats };
        mainPrompt["recentEvents"] = new StringVariable { Value = recentEvents };
        mainPrompt["playerLore"] = new StringVariable { Value = ContextManager.Instance.GetPlayerLore() };

        string textPrompt = mainPrompt.GetLocalizedString();

        Debug.Log("EasyRandomAIEventManager Requested API logic: \"" + textPrompt + "\".");


        // The schema string is sent along with the prompt; the reply comes back through
        // AnswerRecieved.
        APIManager.Instance.RequestAITextHelp(textPrompt, AnswerRecieved, mainPromptJsonSchema);

    }
    public void AnswerRecieved(bool isError, string answer)
    {
        Debug.Log("API answer recieved by EasyRandomAIEventManager.");

        if (!isError)
        {
            EasyIngameEvent result = APIManager.GetParsedObject<EasyIngameEvent>(answer);
            if (result != null)
            {
                // Parsed instances default to fallback index 0, so they are marked as runtime AI
                // events before being queued.
                result.SetAsRuntimeAIGenerated();
                gameManager.gameSession.GetCurrentCountry.easyRandomEventData.PendingEasyRandomEvents.Add(result);
            }
            else
            {
                // A parse failure goes through the error branch, which logs, shows a message and
                // queues a fallback event if any remain.
                AnswerRecieved(true, "Parsing error fallback request");
                APIManager.Instance.ShowErrorMessage("AI made bad answer. Parsing error!");
            }
        }
        else
        {
            Debug.LogError("API error: \"" + answer + "\".\nRunning fallback logic...");
            APIManager.Instance.ShowErrorMessage(answer);
            RunFallbackLogic();
        }
    }
    public bool RunFallbackLogic()
    {
        // Picks uniformly among fallback indexes not yet used in the current country. Returns
        // false once every fallback event has occurred.
        List<int> indexes = GetUnoccuredEventIds();
        if (indexes.Count > 0)
        {
            int sortedEventIndex = indexes[Random.Range(0, indexes.Count)];
            gameManager.gameSession.GetCurrentCountry.easyRandomEventData.PendingEasyRandomEvents.Add(FallbackEvents[sortedEventIndex].FormIngameEvent(sortedEventIndex));
        }
        else
        {
            Debug.LogError("Fallback logic error: No more backup events available!");
            return false;
        }
        return true;
    }
    private List<int> GetUnoccuredEventIds()
    {
        List<int> indexes = new List<int>();
        List<int> occuredIds = GameManager.Instance.gameSession.GetCurrentCountry.easyRandomEventData.GetAllOccuredFallbackEventIds();
        for (int i = 0; i < FallbackEvents.Count; i++)
        {
            if (!occuredIds.Contains(i))
                indexes.Add(i);
        }
        return indexes;
    }

    public void ShowEvent(EasyIngameEvent easyIngameEvent)
    {
        Debug.Log("EasyRandomAIEventManager showing event.");
        // Spawns a fresh UI item for each event; that item applies the choice and does the
        // bookkeeping.
        Instantiate(easyRandomAIEventUIItem).Initialize(easyIngameEvent);
    }

    [System.Serializable]
    public class FallbackEvent
    {
        public LocalizedString eventDescription;
        public LocalizedString eventShortDescription;
        [field: SerializeField] public List<FallbackEventOptionLocilized> FallbackEventOptions { get; set; }

        public EasyIngameEvent FormIngameEvent(int fallbackIndex)
        {
            // One option pair is picked at random, so FallbackEventOptions must not be empty:
            // Random.Range(0, 0) returns 0 and the index would be out of range.
            FallbackEventOptionLocilized option = FallbackEventOptions[Random.Range(0, FallbackEventOptions.Count)];
            return new EasyIngameEvent { eventDescription = eventDescription.GetLocalizedString(), eventShortDescription = eventShortDescription.GetLocalizedString(), option1 = SetOption(option.option1), option2 = SetOption(option.option2), FallbackEventIndex = fallbackIndex };
        }
        EasyIngamePlayerOption SetOption(FallbackEventOptionLocilized.EasyIngamePlayerOptionLocilized easyIngamePlayerOptionLocilized)
        {
            // ResourceConsequences is assigned by reference, so the event shares its list with
            // this fallback entry's serialized data.
            return new EasyIngamePlayerOption { optionName = easyIngamePlayerOptionLocilized.optionDescription.GetLocalizedString(), ResourceConsequences = easyIngamePlayerOptionLocilized.ResourceConsequences, optionConsequenceDescription = easyIngamePlayerOptionLocilized.optionOutcomeDescription.GetLocalizedString(), optionConsequenceShortDescription = easyIngamePlayerOptionLocilized.optionOutcomeShortDescription.GetLocalizedString() };
        }

        [System.Serializable]
        public class FallbackEventOptionLocilized
        {
            public EasyIngamePlayerOptionLocilized option1;
            public EasyIngamePlayerOptionLocilized option2;

            [System.Serializable]
            public class EasyIngamePlayerOptionLocilized
            {
                public LocalizedString optionDescription;

                public LocalizedString optionOutcomeDescription;
                public LocalizedString optionOutcomeShortDescription;
                public List<enum_quantity<E_Resource>> ResourceConsequences = new List<enum_quantity<E_Resource>>();
            }
        }
    }
}
