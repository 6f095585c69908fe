/*
 * Holds one random event: two fixed options, an optional custom third option, the player's choice,
 * the turn it happened and any feedback. FallbackEventIndex records whether the event came from
 * the AI at runtime (-1) or from a fallback entry. The properties marked JsonIgnore are derived
 * and left out of JSON.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using UnityEngine;



[Serializable]
public class EasyIngameEvent
{
    public string eventDescription;
    public string eventShortDescription;
    public EasyIngamePlayerOption option1;
    public EasyIngamePlayerOption option2;
    [HideInInspector]public EasyIngamePlayerOption customOption3;

    /// <summary>
    /// A freshly created or parsed instance starts at 0, which reads as fallback event 0.
    /// AI-generated events therefore need SetAsRuntimeAIGenerated after creation.
    /// </summary>
    [HideInInspector] private int fallbackEventIndex; //-1 = AI-generated

    //Works only with EasyRandomAIEventManager generated events
    public Feedback feedback; //still serializable and is used to save feedback in local memory

    [HideInInspector] private int occuranceTurn;
    [HideInInspector] private int selectedOption;

    /// <summary>
    /// -1 = AI generated. 0+ = associated fallback event index.
    /// </summary>
    public int FallbackEventIndex
    { get => fallbackEventIndex; set { fallbackEventIndex = value; } }
    [JsonIgnoreAttribute]
    public bool IsRuntimeAIGenerated
    { get => fallbackEventIndex == -1; }
    ///<summary>
    ///Use it when EasyIngameEvent instance is not linked to the fallback event.
    ///</summary>
    public void SetAsRuntimeAIGenerated()
    {
        fallbackEventIndex = -1;
    }
    public int OccuranceTurn
    { get=>occuranceTurn; set { occuranceTurn = value; }}
    ///<summary>
    ///-1 - not selected. 1 - option 1; 2 - option 2; 3 - custom option
    ///</summary>
    public int SelectedOption
    { get => selectedOption; set { selectedOption = value; }}
    [JsonIgnoreAttribute]
    public EasyIngamePlayerOption GetSelectedOption
    {
        get
        {
            // Any value other than 1, 2 or 3, including the default 0 of a new instance, returns
            // null.
            switch (selectedOption)
            {
                case 1:
                    return option1;
                case 2:
                    return option2;
                case 3:
                    return customOption3;
                default:
                    break;
            }
            return null;
        }
    }
}
[Serializable]
public class EasyIngamePlayerOption
{
    public string optionName;
    public List<enum_quantity<E_Resource>> ResourceConsequences = new List<enum_quantity<E_Resource>>();
    public string optionConsequenceDescription;
    public string optionConsequenceShortDescription;
}
public class Feedback
{
    public bool isGoodFeedback;
    public string detailedFeedback;
    public string developerComment;

    /// <summary>
    /// Takes the field by ref, so a missing Feedback is created and stored back into the caller's
    /// field before the flag is set.
    /// </summary>
    public static void RecieveBoolean(ref Feedback feedback, bool isGoodFeedback)
    {
        if (feedback == null)
            feedback = new Feedback();
        feedback.isGoodFeedback = isGoodFeedback;
    }
    public static void RecieveString(ref Feedback feedback, string detailedFeedback)
    {
        if (feedback == null)
            feedback = new Feedback();
        feedback.detailedFeedback = detailedFeedback;
    }
}
