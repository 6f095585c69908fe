/*
 * Hides one or more hint objects and fires extra events when Run is called. A one-time instance
 * records its instruction in the current profile and saves, so on later Start calls the hints are
 * hidden at once.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

public class LittleHintKiller : MonoBehaviour
{
    [SerializeField] GameObject hintToDisable;

    [SerializeField] private List<GameObject> hintsToDisable = 
        new List<GameObject>();  
    
    [SerializeField] E_IngameInstruction instruction;
    
    [SerializeField] 
    bool oneTimeKiller = true;

    [SerializeField] UnityEvent additionalEvents;
    public void Run()
    {
        hintToDisable.SetActive(false);
        foreach (var hint in hintsToDisable)
            hint.SetActive(false);
        
        additionalEvents?.Invoke();
        
        if (oneTimeKiller)
        {
            MainMenuManager.currentProfile.shownIngameInstructions.Add(instruction);
            MainMenuManager.SaveSessions();
            this.enabled = false;
        }
    }
    // Start is called before the first frame update
    void Start()
    {
        // With no loaded profile the check is skipped, and the hints stay as they are.
        if (MainMenuManager.currentProfile==null)
        {
            return;
        }
        if (MainMenuManager.currentProfile.shownIngameInstructions.Contains(instruction))
        {
            Run();
        }
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
