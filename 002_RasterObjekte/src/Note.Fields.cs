/*
 * Note's serialized inspector fields: an interaction time, a title, and two text areas.
 */
using UnityEngine;

public partial class Note
{
    [SerializeField] private float interactTime = 1f;
    [SerializeField] private string title;
    [SerializeField, TextArea] private string body;
    [SerializeField, TextArea] private string transcription;
}
