using TMPro;
using UnityEngine;

/// <summary>
/// This class handles view of one message from the dialog, from player or another character.
/// </summary>
public class CharacterMessageView : MonoBehaviour
{

    [SerializeField] private TMP_Text CharacterNameText;
    [SerializeField] private TMP_Text CharacterMessageText;
    
    /// <summary>
    /// Player lines are aligned to the right and character lines to the left.
    /// </summary>
    public void Initialize(CharacterMessage characterMessage)
    {
        CharacterNameText.text = characterMessage.characterName;
        CharacterMessageText.text = characterMessage.characterMessage;
        //Determine allignment for player or character dialog line
        if (characterMessage.isMessageFromPlayer)
        {
           SetAllignment(true);
        }
        else
        {

            SetAllignment(false);
        }
    }

    public void SetAllignment(bool isRight)
    {
        CharacterNameText.alignment = isRight ? TextAlignmentOptions.Right : TextAlignmentOptions.Left;
        CharacterMessageText.alignment = isRight ? TextAlignmentOptions.Right : TextAlignmentOptions.Left;
    }

    /// <summary>
    /// Read messages are dimmed to 0.8 alpha, and unread ones are shown fully opaque.
    /// </summary>
    public void SetRead(bool isRead)
    {
        CharacterNameText.alpha = isRead ? 0.8f : 1;;
        CharacterMessageText.alpha = isRead ? 0.8f : 1;;
    }
    
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
