/*
 * Displays one random event in a window and carries out the player's choice. Initialize fills the
 * texts and blocks input for one second. The two fixed options apply their stored consequences
 * directly, while the custom option sends the player's text and shared context to the AI and
 * applies the parsed reply as option 3. Applying a choice adds resource changes, records the
 * choice and turn, moves the event from pending to occurred, raises every army unit's dialog event
 * chance and saves. Feedback given in the window is stored on the event and written to a file on
 * close.
 */
using JetBrains.Annotations;
using System;
using System.CodeDom.Compiler;
using TMPro;
using Unity.Services.Analytics;
using Unity.Services.Core;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Localization.SmartFormat.PersistentVariables;
using UnityEngine.UI;

public class EasyRandomAIEvent_UIItem : MonoBehaviour, IAIAnswerRecievable, IFeedbackRecievable
{
    [Header("Variables")]
    [SerializeField] int characterEventChanceIncreaseOnEvent = 18;

    private EasyIngameEvent easyIngameEvent;

    [SerializeField] private GameObject aiIcon;
    [SerializeField] private GameObject notAIIcon;


    [Header("eventDescriptionContainerContent")]
    [SerializeField] private TMP_Text eventDescriptionText;
    [SerializeField] private TMP_Text option1Text;
    [SerializeField] private TMP_Text option2Text;
    [SerializeField] private TMP_Text option3CustomText;

    [SerializeField] private GameObject aiWorkingInputBlocker;

    [Header("consequensesDescriptionContainerContent")]
    [SerializeField] private TMP_Text choosenOptionDescriptionText;
    [SerializeField] private GameObject aiDisclaimerContainer;
    [SerializeField] private GameObject notAiDisclaimerContainer;

    [Header("Containers")]
    [SerializeField] private GameObject eventDescriptionContainer;
    [SerializeField] private GameObject consequensesDescriptionContainer;



    void Start()
    {
    }

    public void Initialize(EasyIngameEvent easyIngameEvent)
    {
        this.easyIngameEvent = easyIngameEvent;
        //EventDescription container
        eventDescriptionText.text = easyIngameEvent.eventDescription;
        option1Text.text = easyIngameEvent.option1.optionName;
        option2Text.text = easyIngameEvent.option2.optionName;

        GetComponent<StandartWindow>().Open();

        eventDescriptionContainer.gameObject.SetActive(true);
        consequensesDescriptionContainer.gameObject.SetActive(false);
        aiWorkingInputBlocker.SetActive(false);

        // No option is chosen yet, so here only runtime AI events show the icon.
        if (IsAiInvolved())
            aiIcon.SetActive(true);
        else
            aiIcon.SetActive(false);


       aiWorkingInputBlocker.SetActive(true);
       // Input stays blocked until ShowOptions runs one second later, so no option can be clicked
       // as the window opens.
       Invoke(nameof(ShowOptions), 1f);
    }
    public void ShowOptions()
    {
        aiWorkingInputBlocker.SetActive(false);
    }

    public void Option1()
    {
        ApplyResourceConsequences(easyIngameEvent.option1, 1);
    }
    public void Option2()
    {
        ApplyResourceConsequences(easyIngameEvent.option2, 2);
    }
    public void CustomOption()
    {
        // Zero-width spaces are removed before the empty check, so a field holding only U+200B
        // counts as empty and nothing is sent.
        if (string.IsNullOrEmpty(option3CustomText.text?.Replace("\u200B", "")))
        {
            Debug.LogError("Custom Option Error: Empty. Did not send.");
            return;
        }
        // Input stays blocked while the request is pending. AnswerRecieved unblocks it on error;
        // on success the view switches to the consequences container.
        aiWorkingInputBlocker.SetActive(true);
        // The prompt object belongs to EasyRandomAIEventManager, so these values overwrite
        // whatever the previous custom request set.
        EasyRandomAIEventManager.Instance.CustomOptionPrompt["EVENT_DESCRIPTION"] = new StringVariable { Value = easyIngameEvent.eventDescription };
        EasyRandomAIEventManager.Instance.CustomOptionPrompt["PLAYER_PROMPT"] = new StringVariable { Value = option3CustomText.text };


        ContextManager.Instance.GetCommonContextInfo(out string staticStats, out string recentEvents);

        EasyRandomAIEventManager.Instance.CustomOptionPrompt["staticStats"] = new StringVariable { Value = staticStats };
        EasyRandomAIEventManager.Instance.CustomOptionPrompt["recentEvents"] = new StringVariable { Value = recentEvents };
        EasyRandomAIEventManager.Instance.CustomOptionPrompt["playerLore"] = new StringVariable { Value = ContextManager.Instance.GetPlayerLore() };

        EasyRandomAIEventManager.Instance.CustomOptionPrompt.GetLocalizedString();
        APIManager.Instance.RequestAITextHelp(EasyRandomAIEventManager.Instance.CustomOptionPrompt.GetLocalizedString(), AnswerRecieved, EasyRandomAIEventManager.Instance.CustomOptionPromptJsonSchema);
    }
    public void AnswerRecieved(bool isError, string answer)
    {
        if (isError)
        {
            Debug.LogError("Custom Option Error: " + answer);
            aiWorkingInputBlocker.SetActive(false);
            APIManager.Instance.ShowErrorMessage(answer);
        }
        else
        {
            Debug.Log("Custom Option API answer:\n" + answer);
            EasyIngamePlayerOption parsedObject = APIManager.GetParsedObject<EasyIngamePlayerOption>(answer);
            if (parsedObject != null)
            {
                // The reply supplies the consequences, but the option name is replaced with the
                // player's own text before being stored as option 3.
                parsedObject.optionName = option3CustomText.text;
                easyIngameEvent.customOption3 = parsedObject;
                ApplyResourceConsequences(parsedObject, 3);
            }
            else
            {
                aiWorkingInputBlocker.SetActive(false);
                APIManager.Instance.ShowErrorMessage("AI made bad answer. Parsing error!");
            }
        }
    }
    public void ApplyResourceConsequences(EasyIngamePlayerOption chosenOption, int optionIndex)
    {
        eventDescriptionContainer.SetActive(false);
        consequensesDescriptionContainer.SetActive(true);
        choosenOptionDescriptionText.text = chosenOption.optionConsequenceDescription;
        choosenOptionDescriptionText.text += "\n\n" + RegionBonusInfo.GetIncomeText(chosenOption.ResourceConsequences);

        for (int i = 0; i < chosenOption.ResourceConsequences.Count; i++)
        {
            // Quantities are added as given through QuantityIgnoringLimits, so a negative change
            // lowers the resource.
            GameManager.Instance.gameSession.GetCurrentCountry.Resources[chosenOption.ResourceConsequences[i].resourceToChange].QuantityIgnoringLimits += chosenOption.ResourceConsequences[i].changesQuantity;
        }
        GameManager.Instance.mainInfoChanged?.Invoke();

        // SelectedOption must be set before IsAiInvolved below, which counts a fallback event with
        // option 3 as AI-involved. ContextManager sorts summaries by OccuranceTurn.
        easyIngameEvent.SelectedOption = optionIndex;
        easyIngameEvent.OccuranceTurn = GameManager.Instance.gameSession.CurrentMove;

        if (IsAiInvolved())
        {
            aiDisclaimerContainer.SetActive(true);
            notAiDisclaimerContainer.SetActive(false);
            aiIcon.SetActive(true);
        }
        else
        {
            aiDisclaimerContainer.SetActive(false);
            notAiDisclaimerContainer.SetActive(true);
            aiIcon.SetActive(false);
        }

        GameManager.Instance.gameSession.GetCurrentCountry.easyRandomEventData.OccuredEasyRandomEvents.Add(easyIngameEvent);
        // Remove matches by reference, because EasyIngameEvent does not override Equals, so the
        // instance shown in this window is the one removed.
        GameManager.Instance.gameSession.GetCurrentCountry.easyRandomEventData.PendingEasyRandomEvents.Remove(easyIngameEvent);
        //increase dialog chance
        foreach (var item in GameManager.Instance.gameSession.GetCurrentCountry.Army.Units)
        {
            item.CharacterDialog.CharacterDialogEventProbability += characterEventChanceIncreaseOnEvent;
        }
        GameManager.Instance.Save();
    }

    private bool IsAiInvolved()
    {
        // True for runtime AI events and for fallback events where the custom option 3 was chosen.
        return easyIngameEvent.IsRuntimeAIGenerated || (!easyIngameEvent.IsRuntimeAIGenerated && easyIngameEvent.SelectedOption == 3);
        // "(!easyIngameEvent.IsRuntimeAIGenerated && easyIngameEvent.selectedOption == 3)" means a fallback event with a custom option
    }
    public void RecieveFeedback(bool isGood)
    {
        throw new System.ArgumentException();
    }
    public void Close()
    {
        GetComponent<StandartWindow>().ForceClose();
        // Passes the event, with any collected feedback, to SaveFeedback along with the file name
        // and an entry separator.
        IFeedbackRecievable.SaveFeedback(easyIngameEvent, "easyRandomAIEventFeedback.txt", "\n;\n");
    }
    public void RecieveBooleanFeedback(bool isGoodFeedback)
    {
        // Creates the event's Feedback object on first use through the ref parameter.
        Feedback.RecieveBoolean(ref easyIngameEvent.feedback, isGoodFeedback);
    }
    public void RecieveStringFeedback(string stringFeedback)
    {
        Feedback.RecieveString(ref easyIngameEvent.feedback, stringFeedback);
    }
    public class AI_Event_Feedback : Unity.Services.Analytics.Event
    {
        public AI_Event_Feedback() : base("myEvent")
        { }

        public string AI_API_Response { set { SetParameter("AI_API_Response", value); } }
        public bool Is_Good_Feedback { set { SetParameter("Is_Good_Feedback", value); } }
    }
}
