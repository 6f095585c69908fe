/*
 * Lets a note be read through interaction: finishing an interaction passes its title, body and
 * transcription to the shared note menu manager for display.
 */
using TMPro;
using UnityEngine;

public partial class Note : MonoBehaviour
{
    public float InteractTime
    {
        get
        {
            return interactTime;
        }
    }

    public Transform GetTransform()
    {
        return transform;
    }
    
    public void OnFinishInteract(Interaction user)
    {
        OpenNote();
    }

    public void OnStartInteract(Interaction user) 
    {
        
    }

    public void OpenNote()
    {
        NoteMenuManager.manager.OpenNote(title, body, transcription);
    }
}
