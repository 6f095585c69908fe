/*
 * Fields of the note menu: a static instance reference, text components for a note and its
 * transcription, two menu indexes, and the note's title, body and transcription strings.
 */
using TMPro;
using UnityEngine;

public partial class NoteMenuManager
{
    public static NoteMenuManager manager;

    [SerializeField] private TMP_Text titleText;
    [SerializeField] private TMP_Text bodyText;
    [SerializeField] private TMP_Text transcriptionTitleText;
    [SerializeField] private TMP_Text transcriptionBodyText;
    /// <summary>
    /// Indexes of the note's two views in MenuManager's list.
    /// </summary>
    [SerializeField] private int noteMenu;
    [SerializeField] private int transcriptionMenu;

    /// <summary>
    /// Kept as plain strings, apart from the TMP_Text fields above.
    /// </summary>
    private string title;
    private string body;
    private string transcription;
}
