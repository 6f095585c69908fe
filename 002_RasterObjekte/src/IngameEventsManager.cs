/*
 * Collects every IngameEvent found under a configured parent object into a list and, once
 * Initialize has run, asks each one to try occurring whenever the game manager reports a main info
 * change. Other code reaches it through the static Instance set in Awake, for example to force
 * events with a given id for a country.
 */
using System.Collections.Generic;
using UnityEngine;

public class IngameEventsManager : MonoBehaviour
{
    private static IngameEventsManager instance;
    public static IngameEventsManager Instance => instance;
        
    [SerializeField]
    private GameObject ingameEventsParentObject;

    [SerializeField] public GameObject characterEventPrefab;
    
    [SerializeField] public Canvas canvas;
    
    // lists of IngameEvents
    private List<IngameEvent> ingameEvents = new List<IngameEvent>();

    public List<IngameEvent> IngameEvents { get => ingameEvents; set => ingameEvents = value; }

    // Start is called before the first frame update
    void Start()
    {
        
    }

    private void Awake()
    {
        instance = this;
    }

    /// <summary>
    /// Each call appends all children again and adds another listener, so calling it twice
    /// duplicates list entries and checks.
    /// </summary>
    public void Initialize()
    {
        // Includes the parent's own component and, by default, only active objects.
        IngameEvent[] ingameEventsArray = ingameEventsParentObject.GetComponentsInChildren<IngameEvent>();
        for (int i = 0; i < ingameEventsArray.Length; i++)
        {
            ingameEvents.Add(ingameEventsArray[i]);
        }
        
        Load();
        
        GameManager.Instance.mainInfoChanged.AddListener(CheckIngameEvents);
    }

    public void CheckIngameEvents()
    {
        for (int i = 0; i < ingameEvents.Count; i++)
        {
            ingameEvents[i].TryOccur();
        }
    }

    public void ForceOccurEvent(string eventId, Country country)
    {
        for (int i = 0; i < ingameEvents.Count; i++)
        {
            // The loop does not stop at the first match: every event with this id occurs, and none
            // does if no id matches.
            if (ingameEvents[i].EventId == eventId)
            {
                ingameEvents[i].Occur(country);
            }
        }
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    public void Load()
    {
    }
}
