// The notes: a note that opens by itself after its interaction time (StartingNote), read in the note
// menu and its transcription (NoteMenuManager through MenuManager), then closed.
using System.Collections.Generic;
using UnityEngine;
using static StrategyKit;

/// <summary>
/// Builds a canvas with a note menu and a transcription menu under a MenuManager, and wires a
/// NoteMenuManager to their texts and buttons. It then configures a StartingNote with the title,
/// body and transcription held in the constants. The note and canvas are created with false and
/// activated only at the end, once every field is set, the canvas before the note.
/// </summary>
public static class NotesScene
{
    public const string Title = "A torn page";
    public const string Body = "Ink ran where the rain came in.";
    public const string Transcription = "Meet me at the old mill.";

    [Scene("Notes")]
    static void Build()
    {
        GameObject canvas = Go("Canvas", null, false);
        GameObject noteMenu = Go("Note menu", canvas.transform, false);
        GameObject transcriptionMenu = Go("Transcription menu", canvas.transform, false);
        // The order of this list gives the menu indexes used below: 0 for the note menu, 1 for the
        // transcription menu.
        Set(Add<MenuManager>("MenuManager", canvas.transform), "menus", new List<GameObject> { noteMenu, transcriptionMenu });

        NoteMenuManager notes = Add<NoteMenuManager>("NoteMenuManager", canvas.transform);
        Set(notes, "titleText", Text("Title", noteMenu.transform));
        Set(notes, "bodyText", Text("Body", noteMenu.transform));
        Set(notes, "transcriptionTitleText", Text("Title", transcriptionMenu.transform));
        Set(notes, "transcriptionBodyText", Text("Transcription", transcriptionMenu.transform));
        Set(notes, "noteMenu", 0);
        Set(notes, "transcriptionMenu", 1);
        // Each menu switches to the other, and both have a Close button calling CloseNote.
        Button("Transcription", noteMenu.transform, notes.OpenTranscription);
        Button("Description", transcriptionMenu.transform, notes.OpenDescription);
        Button("Close", noteMenu.transform, notes.CloseNote);
        Button("Close", transcriptionMenu.transform, notes.CloseNote);

        StartingNote note = Add<StartingNote>("Starting note", null, false);
        Set(note, "title", Title);
        Set(note, "body", Body);
        Set(note, "transcription", Transcription);
        // The canvas is activated before the note, and both only after all fields are set.
        canvas.SetActive(true);
        note.gameObject.SetActive(true);
    }
}
