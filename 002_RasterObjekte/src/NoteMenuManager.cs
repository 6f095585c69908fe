/*
 * Keeps the text of the last opened note and shows it in one of two menus. OpenNote stores the
 * strings and opens the description; OpenTranscription reuses the stored title.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public partial class NoteMenuManager : MonoBehaviour
{
    // Singleton Pattern
    private void Awake()
    {
        if (manager != null)
        {
            // A second instance removes only this component, not its GameObject, so the first
            // manager keeps receiving the calls.
            Destroy(this);
            return;
        }
        
        if (manager != this) manager = this;
    }

    public void OpenNote(string title, string body, string transcription)
    {
        // These fields must be set before either view opens, since both view methods read them
        // rather than taking parameters.
        this.title = title;
        this.body = body;
        this.transcription = transcription;

        OpenDescription();
    }

    public void OpenTranscription()
    {
        // Update Text
        transcriptionTitleText.text = title;
        transcriptionBodyText.text = transcription;

        // Force Layout Update
        LayoutRebuilder.ForceRebuildLayoutImmediate(transcriptionBodyText.GetComponent<RectTransform>());

        // Open Menu
        MenuManager.manager.ChangeMenu(transcriptionMenu);
    }

    public void OpenDescription()
    {
        // Update Text
        titleText.text = title;
        bodyText.text = body;

        // Force Layout Update
        LayoutRebuilder.ForceRebuildLayoutImmediate(bodyText.GetComponent<RectTransform>());
        
        // Open Menu
        MenuManager.manager.ChangeMenu(noteMenu);
    }

    public void CloseNote()
    {
        MenuManager.manager.ChangeMenu(-1);
    }
}
