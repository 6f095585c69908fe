using UnityEngine;

/// <summary>
/// An in-game event with choices for the old event manager; that manager never reads it.
/// </summary>
public class IngameEventsWithChoices : ScriptableObject
{
}
