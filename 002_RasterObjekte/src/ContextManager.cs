/*
 * Builds plain-text context blocks for AI prompts. These are recent session summaries plus the
 * three latest random events, a per-resource status line with threshold labels, a capped dialog
 * history, and a localized player lore text. GetCommonContextInfo returns the stats and event
 * strings together. GetCommonCharacterPromptInfo writes them, along with a character's name and
 * prompt text, into the smart variables of a LocalizedString the caller supplies. The singleton is
 * set in Awake and read by other managers, so it must exist before they build prompts.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Localization;
using UnityEngine.Localization.SmartFormat.PersistentVariables;
using UnityEngine.UI;

public class ContextManager : MonoBehaviour
{
    public static ContextManager Instance { get; private set; }
    [SerializeField] private GameManager gameManager;
    [SerializeField] private List<ResourceQuantityReportTemplate> resValuesInformal;


    [Header("Settings")]
    [SerializeField] private int maxDialogMessagesCountForContext = 25;

    private void Awake()
    {
        Instance = this;
    }
    private void Start()
    {
        gameManager.newTurn.AddListener(NewTurn);
    }

    /// <summary>
    /// Needs a selected option of 1, 2 or 3, because GetSelectedOption returns null otherwise and
    /// reading optionName would throw.
    /// </summary>
    public GameSession.GameSessionContext GetEasyIngameEventAsContext(EasyIngameEvent easyIngameEvent)
    {
        string summary = "Event:\n";
        summary += easyIngameEvent.eventShortDescription + "\n";
        summary += "Player's Choice: " + easyIngameEvent.GetSelectedOption.optionName + "\n";
        summary += "Consequences: " + easyIngameEvent.GetSelectedOption.optionConsequenceShortDescription + ";\n";
        return new GameSession.GameSessionContext { summary = summary, turnNumber = easyIngameEvent.OccuranceTurn};
    }
    public void AddContext(string customTextEvent)
    {
        gameManager.gameSession.GameSessionContexts.Add(new GameSession.GameSessionContext { summary = customTextEvent, turnNumber = gameManager.gameSession.CurrentMove });
    }
    private void NewTurn(int turnNumber)
    {
    }
    public string GetAllContextSummaries()
    {
        // Works on a copy, so the added events and the sort leave the session's own list
        // unchanged.
        List<GameSession.GameSessionContext> sessionContexts = new List<GameSession.GameSessionContext>();
        sessionContexts.AddRange(gameManager.gameSession.GameSessionContexts);

        //random events
        int index = 0;
        // Walks from the end and adds at most the three latest occurred events: with five
        // recorded, indexes 4, 3 and 2 are used.
        for (int i = gameManager.gameSession.GetCurrentCountry.easyRandomEventData.OccuredEasyRandomEvents.Count - 1; i >= 0; i--)
        {
            if (index == 3)
                break;
            sessionContexts.Add(GetEasyIngameEventAsContext(gameManager.gameSession.GetCurrentCountry.easyRandomEventData.OccuredEasyRandomEvents[i]));
            index++;
        }

        // Sorts by turn, ascending. List.Sort is unstable, so entries that share a turn have no
        // fixed order.
        sessionContexts.Sort((a, b) => a.turnNumber.CompareTo(b.turnNumber));

        string contextsString = "";


        foreach (var item in sessionContexts)
        {
            contextsString += item.summary + ";\n";
        }
        return contextsString;
    }
    public string GetCurrentCountryStats()
    {
        string summary = "";
        if (resValuesInformal.Count != 0)
            summary = "Player Resources: ";
        foreach (var item in resValuesInformal)
        {
            summary += ResourcesManager.Instance.GetResourceInfo(item.resource).LocalizedString + " - ";
            int value = GameManager.Instance.gameSession.GetCurrentCountry.Resources[item.resource].Quantity;
            summary += value.ToString() + " ";



            string informalValue = "";
            // Keeps the label of the last range, in list order, whose value is reached. With 0
            // "low", 50 "medium" and 100 "high", a quantity of 70 gives "medium". If no range is
            // reached, "()" is written.
            foreach (int_string range in item.maxValueString)
            {
                if (value >= range.value)
                    informalValue = range.name;
            }
            summary += "(" + informalValue + "); ";
        }
        // Empty only when there are no templates, since each template appends text.
        if (string.IsNullOrEmpty(summary))
        {
            summary = "none;\n";
        }
        return summary + "\n";
    }
    public void GetCommonContextInfo(out string staticStats, out string recentEvents)
    {
        staticStats = GetCurrentCountryStats();
        recentEvents = GetAllContextSummaries();
    }
    public void GetCharacterCommonInfo(UnitInfo characterData, out string name, out string characterInfo)
    {
        name = characterData.UnitName;
        characterInfo = characterData.CharacterPromptText;
    }
    public void GetCommonCharacterPromptInfo(UnitInfo characterData, LocalizedString mainCharacterAIEventPrompt)
    {
        GetCharacterCommonInfo(characterData,  out string name, out string characterInfo);


        mainCharacterAIEventPrompt["characterName"] = new StringVariable { Value = name };
        mainCharacterAIEventPrompt["characterInfo"] = new StringVariable { Value = characterInfo };

        GetCommonContextInfo(out string staticStats, out string recentEvents);

        mainCharacterAIEventPrompt["staticStats"] = new StringVariable { Value = staticStats };
        mainCharacterAIEventPrompt["recentEvents"] = new StringVariable { Value = recentEvents };
    }
    public string FormDialogHistoryWithCharacter(Unit character, string pendingPlayerMessage = null)
    {
        // Returns "none." only when there are no stored messages and no pending one.
        if (character.CharacterDialog.messages.Count == 0 && string.IsNullOrEmpty(pendingPlayerMessage))
            return "none.";

        string historyContext = "";

        // Math.Max clamps the start at 0. With 30 messages and a cap of 25, indexes 5 to 29 are
        // used.
        for (int i = Math.Max(0, character.CharacterDialog.messages.Count - maxDialogMessagesCountForContext); i < character.CharacterDialog.messages.Count; i++)
        {
            historyContext += character.CharacterDialog.messages[i].characterName + ": \"" + character.CharacterDialog.messages[i].characterMessage + "\";\n";
        }

        // The unsent player message goes last and is labelled with the player leader's display
        // name.
        if (!string.IsNullOrEmpty(pendingPlayerMessage))
            historyContext += "Player (\"" + GameManager.Instance.GetLeaderDisplayName(E_Leader.Player) + "\"): " + pendingPlayerMessage + ";\n";

        return historyContext;
    }


    public string GetPlayerLore()
    {
        var formattedString = new LocalizedString();
        formattedString.TableReference = "Prompts";
        formattedString.TableEntryReference = "playerLore";
        // The as cast yields null unless the singleplayer leader is a ThePlayer, and reading
        // customLeaderInfo would then throw.
        var leader = (GameManager.Instance.gameSession.GetSingleplayerPlayerCountry().Leader as ThePlayer).customLeaderInfo;
        formattedString.Add("countryName", new UnityEngine.Localization.SmartFormat.PersistentVariables.StringVariable { Value = ResourcesManager.Instance.GetLocilizedString("Names_and_Terms", "The Shadow Lands") });
        formattedString.Add("leaderName", new UnityEngine.Localization.SmartFormat.PersistentVariables.StringVariable { Value = leader.name });
        formattedString.Add("leaderLore", new UnityEngine.Localization.SmartFormat.PersistentVariables.StringVariable { Value = leader.lore });
        return formattedString.GetLocalizedString();
    }
}
/// <summary>
/// Pairs a resource with threshold labels. Each int_string gives a minimum quantity and the label
/// used once that quantity is reached.
/// </summary>
[Serializable]
public class ResourceQuantityReportTemplate
{
    public E_Resource resource;
    public List<int_string> maxValueString;
}
[Serializable]
public class int_string
{
    public int value;
    public string name;
}
