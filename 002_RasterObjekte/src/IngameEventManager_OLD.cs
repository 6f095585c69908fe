/*
 * Keeps an inspector-configured list of events with choices, each with a show-once flag and a
 * hidden show counter, and on Start subscribes ConsiderShowing to the game manager's new-turn
 * event.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Random = UnityEngine.Random;

public class IngameEventManager_OLD : MonoBehaviour
{
    [SerializeField]
    List<ingameEventStruct> ingameEvents = new List<ingameEventStruct>();
    
    [Serializable]
    public class ingameEventStruct
    {
        public IngameEventsWithChoices ingameEvent;
        public bool showOnlyOnce;
        /// <summary>
        /// Hidden from the inspector, but as a public field it is still serialized.
        /// </summary>
        [HideInInspector]
        public int numberOfShows;
    }
    
    
    // Start is called before the first frame update
    void Start()
    {
        GameManager.Instance.newTurn.AddListener(ConsiderShowing);
    }

    // Update is called once per frame
    void Update()
    {
    }

    public void ConsiderShowing(int gg)
    {
    }

    private void ShowRandomEvent()
    {
    }
}
