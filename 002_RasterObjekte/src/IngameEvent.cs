/*
 * Abstract Unity component for an in-game event, set up in the inspector with an era, a
 * quiet-occurrence flag, a one-time flag, its own id and the ids of prerequisite events.
 * Subclasses decide in TryOccur whether the event fires and apply it to a country in Occur.
 * CheckOccured looks for this event's id among the current session's occurred event reports.
 */
using System.Collections.Generic;
using UnityEngine;

public abstract class IngameEvent : MonoBehaviour
{
    [SerializeField]
    private bool quetOccurrence;

    [SerializeField]
    private E_Era era;


    [SerializeField]
    [HideInInspector]
    private string eventId = "-1";
    public string EventId { get { return eventId; } set { eventId = value; } }


    [SerializeField]
    private List<string> prerequisiteEventIds = new List<string>();
    public List<string> PrerequisiteEventIds { get { return prerequisiteEventIds; } set { prerequisiteEventIds = value; } }


    [SerializeField]
    private bool oneTimeEvent = true;
    public bool QuetOccurrence { get { return quetOccurrence; } }
    public bool OneTimeEvent { get { return oneTimeEvent; } }
    public E_Era Era { get { return era; } }

    public abstract bool TryOccur();
    public abstract void Occur(Country country);

    public virtual bool CheckOccured()
    {
        // True when any stored report has this event's id, because List.Find returns null when
        // nothing matches.
        return GameManager.Instance.gameSession.erasEventDatas.OccurredErasEventReports.Find(item => item.eventId == EventId) != null;
    }
}
