/*
 * Runs on each new turn. It shows character event messages generated earlier and may start one new
 * AI-generated event. NewTurn keeps the units that allow the dialog view, activates and shows
 * their pending messages, then rolls each unit's event chance and sends one API request for the
 * winner with the highest chance. The `character` field holds the unit whose request is in flight
 * and blocks new requests until AnswerRecieved clears it. A good answer is parsed, its effects are
 * sanitized and appended as text, and it is stored as pending, so it appears and takes effect on a
 * later turn.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Assertions;
using UnityEngine.Events;
using UnityEngine.Localization;
using UnityEngine.Localization.SmartFormat.PersistentVariables;
using UnityEngine.Serialization;


/// <summary>
/// This script triggers AI-generated character dialog events on new turns whenever the probability check passes.
/// </summary>
public class CharacterAIEventManager : MonoBehaviour, IAIAnswerRecievable
{
    
    [SerializeField] private GameManager gameManager;
    [SerializeField] private CharacterDialogView characterDialogViewPrefab;
    
    /// <summary>
    /// When false, NewTurn returns at once: pending messages are neither shown nor applied, and no
    /// event is requested.
    /// </summary>
    [SerializeField] private bool characterAIEventsAllowed = true;
    
    /// <summary>
    /// Non-null only while a request is in flight; AnswerRecieved sets it back to null on success
    /// and, through the error branch, on API or parse failure.
    /// </summary>
    Unit character; //Which of the player characters triggers the event
    
    [Header("Prompts")]
    [SerializeField] private LocalizedString mainCharacterAIEventPrompt;
    /// <summary>
    /// Passed to the API as the structured-output schema so the reply matches the CharacterMessage
    /// fields.
    /// </summary>
    [SerializeField] private string mainCharacterAIEventPromptJsonSchema;
    
    /// <summary>
    /// Added to every other unit's chance after an event; with -10 the clamped setter turns 12 into
    /// 2 and 5 into 0.
    /// </summary>
    [Header("Variables")]
    [SerializeField] private int chanceDecreaseForOtherCharactersOnEvent = -10;
    
    [Header("Referenced Localized Strings")]
    [SerializeField] private LocalizedString satisfactionLevelChangeTermLocString;
    [SerializeField] private LocalizedString restoreHealthPointTermLocString;
    [SerializeField] private LocalizedString restoreDefencePointsTermLocString;
    
    public static CharacterAIEventManager Instance { get; private set; }
    
    private void Awake() 
    {
        Instance = this; 
    }

    void Start()
    {
        // Subscription happens in Start, so gameManager must be assigned before play; the turn
        // number passed in is not used.
        gameManager.newTurn.AddListener(NewTurn);
    }
    
    void NewTurn(int turnNumber)
    {

        if (!characterAIEventsAllowed)
        {
            return;
        }

        List<Unit> allowedUnits = new List<Unit>();
        
        //Filter which characters are allowed to have an event and fill the dialog history
        foreach (Unit unit in gameManager.gameSession.GetCurrentCountry.Army.Units)
        {
            if (!unit.GetUnitInfo().AllowDialogView)
            {
                continue;
            }

            allowedUnits.Add(unit);
        }
        
        //Показать pending сообщения перед новыми генерациями
        foreach (Unit unit in allowedUnits)
        {
            
            // Pending messages are activated before new rolls, so an answer received during the
            // previous turn is shown and its consequences applied now.
            if (unit.CharacterDialog.pendingMessages.Count > 0)
            {
                
                unit.CharacterDialog.ActivatePendingMessages(unit);
                ShowEvent(unit);
            }
        }

        if (character == null) //won't generate event if another character already generates
        {
            List<Unit> units = new List<Unit>();
            //Fill the event pool with those who's chance passes the probability check
            foreach (Unit unit in allowedUnits)
            {
                // Every allowed unit rolls on its own chance, so several can pass in one turn.
                bool generate = Leader.MakeProbabilityWeightedDecision(unit.CharacterDialog.CharacterDialogEventProbability);
                if (generate)
                {
                    Debug.Log($"{unit?.ToString()} is ready to generate event");
                    units.Add(unit);
                }
            }
            
            if (units.Count > 0)
            {
                
                // Find first by probability. Might change it to something else later
                units.Sort((a, b) =>
                    b.CharacterDialog.CharacterDialogEventProbability.CompareTo(a.CharacterDialog.CharacterDialogEventProbability));
                // Seeded first so the dialog history in the prompt starts with the initial line.
                units[0].CharacterDialog.AddInitialMessageIfNeeded(units[0]);
                RequestAPI(units[0]); //RNG, asynchronous API request
                
            }
        }
        
    }
    
    public void RequestAPI(Unit unit)
    {
        // Must be set before FormPrompt, which reads it, and it stays set until the answer
        // arrives.
        this.character = unit;
        
        string prompt = FormPrompt();
        
        Debug.Log("EasyRandomAIEventManager Requested API logic: \""+prompt+"\".");
        APIManager.Instance.RequestAITextHelp(prompt, AnswerRecieved, mainCharacterAIEventPromptJsonSchema);
    }
    
    private string FormPrompt()
    {
        UnitInfo unitInfo = character.GetUnitInfo();
        ContextManager.Instance.GetCommonCharacterPromptInfo(unitInfo, mainCharacterAIEventPrompt);
        // The same LocalizedString is reused, so dialogHistory and playerLore are overwritten on
        // each request and resolved by GetLocalizedString below.
        mainCharacterAIEventPrompt["dialogHistory"] = new StringVariable(){Value = ContextManager.Instance.FormDialogHistoryWithCharacter(character)};
        mainCharacterAIEventPrompt["playerLore"] = new StringVariable(){Value = ContextManager.Instance.GetPlayerLore()};
        return mainCharacterAIEventPrompt.GetLocalizedString();
    }

    public void AnswerRecieved(bool isError, string answer)
    {
        if (!isError)
        {
            CharacterMessage characterMessage = APIManager.GetParsedObject<CharacterMessage>(answer);
            // Consequences must be present because the code below and ActivatePendingMessages
            // dereference them; otherwise the else branch treats the answer as an error.
            if (characterMessage != null && characterMessage.characterConsequences != null)
            {
                
                Debug.Log("Character Event AnswerRecieved happening...");
                
                // Apply heals by the absolute value, so -4 would heal 4 while the text showed -4;
                // clamping to 0 prevents that.
                if (characterMessage.characterConsequences.restoreDefencePoints < 0)
                {
                    characterMessage.characterConsequences.restoreDefencePoints = 0;
                }

                // Enforces one health restoration per character: a second request is turned off
                // and its text line is not appended.
                if (characterMessage.characterConsequences.restoreHealthPoint && character.CharacterDialog.hasHealthPointRestored){
                    Debug.LogError("Tried to restore Health Point, but it had already been restored previously!");
                    characterMessage.characterConsequences.restoreHealthPoint = false;
                }
                
                
                // Auto-adding the effect texts into the character message text instead of the HTML
                characterMessage.characterMessage += "\n\n\n";
                
                // Only positive values get an explicit plus sign, e.g. 2 prints "+2 term" and -3
                // prints "-3 term"; zero adds no line.
                if(characterMessage.characterConsequences.satisfactionLevelChange != 0)
                    characterMessage.characterMessage +=
                        $"{(characterMessage.characterConsequences.satisfactionLevelChange > 0 ? "+" : "")}{characterMessage.characterConsequences.satisfactionLevelChange} {satisfactionLevelChangeTermLocString.GetLocalizedString()}\n";
                
                if(characterMessage.characterConsequences.restoreHealthPoint)
                    characterMessage.characterMessage +=
                        $"{restoreHealthPointTermLocString.GetLocalizedString()}\n";
                
                // The value is a float, so 2.5 prints as "+2.5".
                if(characterMessage.characterConsequences.restoreDefencePoints != 0)
                    characterMessage.characterMessage +=
                        $"{(characterMessage.characterConsequences.restoreDefencePoints > 0 ? "+" : "")}{characterMessage.characterConsequences.restoreDefencePoints} {restoreDefencePointsTermLocString.GetLocalizedString()}\n";
                
                
                // Name, sender, turn and pinning come from game state and replace anything the AI
                // put in those fields.
                characterMessage.characterName = character.GetUnitInfo().UnitName;
                characterMessage.isMessageFromPlayer = false;
                characterMessage.occuranceTurn = GameManager.Instance.gameSession.CurrentMove;
                characterMessage.isPinned = true;
                // Effects are not applied here; they apply when the next NewTurn activates the
                // pending list.
                character.CharacterDialog.pendingMessages.Add(characterMessage);
                character.CharacterDialog.RestoreCharacterDialogEventProbability();
                //Reduce the probabilities of the other characters
                foreach (Unit unit in gameManager.gameSession.GetCurrentCountry.Army.Units)
                {
                    // Loops over the whole army, not just allowedUnits.
                    if (unit != character)
                    {
                        unit.CharacterDialog.CharacterDialogEventProbability +=
                            chanceDecreaseForOtherCharactersOnEvent;
                    }
                }
                
                // Cleared before saving, which lets the next turn roll again.
                character = null;//cleanup
                GameManager.Instance.Save();
            }
            else
            {
                
                // Routes a failed parse into the error branch, which clears `character` and shows
                // this text as the error message.
                AnswerRecieved(true, "Parsing error fallback request");
            }
           
        }
        else
        {
            Debug.LogError("API error: \"" + answer + "\".");
            character = null;//cleanup
            // ShowErrorMessage does nothing when AI is disabled in the profile settings.
            APIManager.Instance.ShowErrorMessage(answer);
        }
        
    }
    

    /// <summary>
    /// Opens a new dialog window; Initialize renders the full history, including messages just
    /// activated.
    /// </summary>
    public void ShowEvent(Unit unit)
    {
        Debug.Log("CharacterAIEventManager showing event.");
        var instance = Instantiate(ResourcesManager.Instance.CharacterDialogView);
        instance.Initialize(unit);
        
    }
    
}
