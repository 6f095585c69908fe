/*
 * A dialog window for one character, where the player types a line and gets an AI reply.
 * Initialize binds the unit, sets up the art and input, seeds the initial message and renders the
 * history. SubmitNewPlayerMessage keeps the typed text and turn in pending fields, blocks input
 * and sends a prompt whose history already ends with that text. AnswerRecieved unblocks input, and
 * on a parsed reply stores the player line and then the reply. It then raises the character's
 * event chance, saves and clears the input, so the player's text enters the history only after a
 * successful reply.
 */
using UnityEngine;
using TMPro;
using UnityEngine.Events;
using UnityEngine.UI;
using UnityEngine.Localization;
using UnityEngine.Localization.SmartFormat.PersistentVariables;
using UnityEngine.Serialization;

/// <summary>
/// Characters dialogs and events script.
/// This script handles UI and views of the messages, but not the logic. The logic is on <see cref="CharacterAIEventManager"/>
/// </summary>
public class CharacterDialogView : MonoBehaviour, IAIAnswerRecievable
{
    Unit character; //Which of the player characters owns this dialog
    
    [Header("Prefabs")]
    [SerializeField] private CharacterMessageView characterMessageView;

    [Header("References")]
    [SerializeField] private GameObject dialogsContainer;
    [SerializeField] private Button goodbyeButton;
    [SerializeField] private GameObject playerInputObject;
    [SerializeField] private TMP_Text option3CustomText;
    [SerializeField] private TMP_InputField inputField;
    [SerializeField] private GameObject aiWorkingInputBlocker;
    [SerializeField] private Image CharacterImage;
    [SerializeField] private UnitInfoOpener unitInfoOpener;
    
    [Header("Prompts")]
    [SerializeField] private LocalizedString mainDialogPrompt;
    [SerializeField] private string mainDialogPromptJsonSchema;
    
    /// <summary>
    /// Each successful exchange adds this to the character's event chance, e.g. 5 becomes 12,
    /// clamped at 100.
    /// </summary>
    [Header("Settings")]
    [SerializeField] private int characterDialogEventProbabilityIncreasePerMessage = 7;

    /// <summary>
    /// Both pending fields hold the submitted text and turn until a reply arrives; they reset to ""
    /// and -1 only on success, and the next submit overwrites them otherwise.
    /// </summary>
    string pendingPlayerMessage = "";
    int pendingPlayerMessageTurnNumber = -1;


    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    public void Initialize(Unit character) 
    {
        this.character = character;
        UnitInfo unitInfo = character.GetUnitInfo();
        // Requires a StandartWindow component on the same object.
        GetComponent<StandartWindow>().Open();
        aiWorkingInputBlocker.SetActive(false);
        
        CharacterImage.sprite = unitInfo.Art;
        // Setting the pivot to the head point and then zeroing the anchored position places the
        // head on the anchor.
        CharacterImage.rectTransform.pivot = unitInfo.MainArtHeadPivot; 
        CharacterImage.rectTransform.anchoredPosition = Vector2.zero; //not the best way to do a recenter, but works pretty well, tbh
        
        unitInfoOpener.UnitToShow = unitInfo;
        // Seeded before rendering so the initial line is shown on first open.
        character.CharacterDialog.AddInitialMessageIfNeeded(character);
        RefreshDialogContainer();

        if (!unitInfo.AllowTypingInDialogView)
        {
            playerInputObject.SetActive(false);
        }
        else
        {
            playerInputObject.SetActive(true);
            inputField.ActivateInputField();
        }
        
    }
    
    public void SubmitNewPlayerMessage()
    {
        // Removes U+200B before the whitespace check, so text made only of those characters and
        // spaces counts as empty and nothing is sent.
        if(string.IsNullOrEmpty(option3CustomText.text.Replace("\u200B", "").Trim())){
            return;
        }
        
        pendingPlayerMessage = option3CustomText.text;
        pendingPlayerMessageTurnNumber = GameManager.Instance.gameSession.CurrentMove;
        // With goodbye disabled and the blocker shown, the window cannot be closed or resubmitted
        // until AnswerRecieved re-enables them.
        goodbyeButton.interactable = false;
        aiWorkingInputBlocker.SetActive(true);
        APIManager.Instance.RequestAITextHelp(FormPrompt(), AnswerRecieved, mainDialogPromptJsonSchema);   
        
    }
    
    public void AnswerRecieved(bool isError, string answer)
    {
        // Re-enabled first, so every outcome, the error branch included, unblocks the window.
        goodbyeButton.interactable = true;
        aiWorkingInputBlocker.SetActive(false);
        if (!isError)
        {
            
            CharacterMessage characterMessage = APIManager.GetParsedObject<CharacterMessage>(answer);
            if (characterMessage != null)
            {
                
                // The player line is created only now, so it sits just before the reply; its turn
                // is the one at submit time, which can differ from the reply's.
                CharacterMessage playerMessage = new CharacterMessage();
                playerMessage.characterName = GameManager.Instance.GetLeaderDisplayName(E_Leader.Player);
                playerMessage.characterMessage = pendingPlayerMessage;
                playerMessage.occuranceTurn = pendingPlayerMessageTurnNumber;
                
                playerMessage.isMessageFromPlayer = true;
                character.CharacterDialog.AddMessage(playerMessage);
                pendingPlayerMessage = "";
                pendingPlayerMessageTurnNumber = -1;
                
                characterMessage.characterName = character.GetUnitInfo().UnitName;
                characterMessage.isMessageFromPlayer = false;
                characterMessage.occuranceTurn = GameManager.Instance.gameSession.CurrentMove;
                // Apply is not called on this path, so any characterConsequences in the reply stay
                // with the message and are not applied.
                character.CharacterDialog.AddMessage(characterMessage);
                RefreshDialogContainer();
                character.CharacterDialog.CharacterDialogEventProbability += characterDialogEventProbabilityIncreasePerMessage;
                GameManager.Instance.Save();
                
                option3CustomText.text = "";
                inputField.text = "";
                inputField.ActivateInputField();
            
            }
            else
            {
                // The recursive call logs and shows the fallback text; the next line then replaces
                // it with the parsing message and restarts the hide timer.
                AnswerRecieved(true, "Parsing error fallback request");
                APIManager.Instance.ShowErrorMessage("AI made bad answer. Parsing error!");
            }
           
        }
        else
        {
            Debug.LogError("API error: \"" + answer + "\".");
            APIManager.Instance.ShowErrorMessage(answer);
        }
        
    }
    
    public string FormPrompt()
    {
        UnitInfo unitInfo = character.GetUnitInfo();
        ContextManager.Instance.GetCommonCharacterPromptInfo(unitInfo, mainDialogPrompt);
        // Passing the pending text makes the prompt history end with the player's line before it
        // is stored.
        mainDialogPrompt["dialogHistory"] = new StringVariable(){Value = ContextManager.Instance.FormDialogHistoryWithCharacter(character, pendingPlayerMessage)};
        mainDialogPrompt["playerLore"] = new StringVariable(){Value = ContextManager.Instance.GetPlayerLore()};
        
        return mainDialogPrompt.GetLocalizedString();
    }
    
    
    public void RefreshDialogContainer()
    {
        // Old message views are removed and one view is built per message, so each refresh
        // rebuilds the whole history.
        MainMenuManager.ClearPhysicalList<CharacterMessageView>(dialogsContainer);
        
        for (int i = 0; i < character.CharacterDialog.messages.Count; i++)
        {
            GameObject obj = Instantiate(characterMessageView.gameObject);
            CharacterMessageView characterMessageViewTemp = obj.GetComponent<CharacterMessageView>();
            obj.transform.SetParent(dialogsContainer.transform);
            characterMessageViewTemp.Initialize(character.CharacterDialog.messages[i]);
            
        }
        
    }
    
    public void Close()
    {
        
        GetComponent<StandartWindow>().ForceClose();
    }

    public void OpenInventory()
    {
        GameManager.Instance.OpenCharacterInventory(character);
    }

}
