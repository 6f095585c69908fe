/*
 * Holds one character's dialog data: the messages, their optional effects, and a clamped chance of
 * an AI event. CharacterDialog keeps two lists. `messages` is the shown history. `pendingMessages`
 * are generated messages that are not shown yet. ActivatePendingMessages moves each pending
 * message into the history and applies its CharacterConsequences to the unit, so an event's
 * effects land only when it is shown. Apply sets hasHealthPointRestored when it undoes a death,
 * and the event manager reads that flag to refuse later restorations.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Localization;


/// <summary>
/// Answers are deserialized straight into this class, so the field names are the JSON keys read
/// from the AI reply; renaming a field changes what the parser fills.
/// </summary>
public class CharacterMessage
{
    public string characterName;
    public string characterMessage;
    public CharacterEmotion characterEmotion;
    public bool isMessageFromPlayer;
    public bool hasBeenRead;
    public bool isPinned; //Whether the message should be visible in the message history or not
    /// <summary>
    /// Null when added through the string overload of AddMessage by default;
    /// ActivatePendingMessages calls Apply on it without a check, so pending messages need a
    /// non-null value.
    /// </summary>
    public CharacterConsequences characterConsequences;
    public bool isInvokedByAnEvent;
    public int occuranceTurn;
    public Feedback feedback;
}

public class CharacterConsequences
{
    public int satisfactionLevelChange;
    public bool restoreHealthPoint;
    public float restoreDefencePoints;
    public bool hasBeenApplied;

    public void Apply(Unit unit)
    {
        // The signed change is added as is, e.g. -3 lowers satisfaction by 3 and 4 raises it by 4.
        unit.SatisfactionLevel += satisfactionLevelChange;
        //Restore health
        if (restoreHealthPoint && unit.CurrentDeaths > 0)
        {
            // The flag is set only when a death was actually undone, so a restore on a unit with
            // zero deaths leaves the allowance unused.
            unit.CurrentDeaths--;
            unit.CharacterDialog.hasHealthPointRestored = true;
        }
            
        //Barricade restoration if there is some
        unit.RecieveHeal(Math.Abs(restoreDefencePoints), null);
    }
}

/// <summary>
/// Manages all dialogues and interactions with one character.
/// </summary>
public class CharacterDialog
{
    
    //Health restored during whole company or not
    public bool hasHealthPointRestored = false;  
    /// <summary>
    /// The setter clamps to 0..100, e.g. 5 plus -10 gives 0 and 98 plus 7 gives 100.
    /// </summary>
    public int CharacterDialogEventProbability
    {
        get => characterDialogEventProbability;
        set
        {
            characterDialogEventProbability = value;
            if (characterDialogEventProbability > 100) characterDialogEventProbability = 100;
            if (characterDialogEventProbability < 0) characterDialogEventProbability = 0;
            Debug.Log("characterDialogEventProbability Now = " + characterDialogEventProbability);
        }
    }

    private int characterDialogEventProbability = 5;
    
    public List<CharacterMessage> messages = new List<CharacterMessage>();
    public List<CharacterMessage> pendingMessages = new List<CharacterMessage>();

    /// <summary>
    /// Writes the backing field directly, skipping the setter's clamp and log; 5 is already in
    /// range.
    /// </summary>
    public void RestoreCharacterDialogEventProbability()
    {
        characterDialogEventProbability = 5; // Minimal probability
    }
    
    
    /// <summary>
    /// Each message is added before its effects apply, and the list is cleared afterwards so every
    /// pending message is activated once.
    /// </summary>
    public void ActivatePendingMessages(Unit unit)
    {
        foreach (CharacterMessage characterMessage in pendingMessages)
        {
            messages.Add(characterMessage);
            characterMessage.characterConsequences.Apply(unit);
            
        }
        pendingMessages.Clear();

        
    }

    public void AddMessage(CharacterMessage characterMessage)
    {
        messages.Add(characterMessage);
        Debug.Log("Added new message: " + characterMessage);
    }
    
    public void AddMessage(string characterName, string message, bool messageFromPlayer, CharacterConsequences characterConsequences = null)
    {
        CharacterMessage toAdd = new CharacterMessage();
        toAdd.characterName = characterName;
        toAdd.characterMessage = message;
        toAdd.isMessageFromPlayer = messageFromPlayer;
        toAdd.characterConsequences = characterConsequences;
        AddMessage(toAdd);
        
    }

    /// <summary>
    /// Seeds only an empty history, so repeated calls from the dialog view and from event
    /// generation add the initial line at most once.
    /// </summary>
    public void AddInitialMessageIfNeeded(Unit unit)
    {
        if (unit.GetUnitInfo().HasInitialMessage && messages.Count == 0)
        {
            Debug.Log("Added initial message");
            AddMessage(unit.GetUnitInfo().UnitName, unit.GetUnitInfo().InitialMessageText, false);
        }
    }

    public void MarkAllAsRead()
    {
        for (int i = 0; i < messages.Count; i++)
        {
            messages[i].hasBeenRead = true;
        }
    }
    
}
