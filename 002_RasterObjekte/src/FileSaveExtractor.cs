/*
 * On Awake, writes the current game session's name into the pause UI label, or an empty string
 * when the session has no name.
 */
using TMPro;
using UnityEngine;

public class FileSaveExtractor : MonoBehaviour
{
    [SerializeField] TMP_Text sessionNamePauseUI;
    void Start()
    {
        
    }

    private void Awake()
    {
        sessionNamePauseUI.text = GameManager.Instance.gameSession.SessionName ?? "";
    }
}
