using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class MessageBoxManager : MonoBehaviour
{
    [SerializeField] private Canvas messageManager;
    [SerializeField] private TMP_Text title;
    [SerializeField] private TMP_Text message;
    /// <summary>
    /// Replaces the serialized canvas reference and writes both texts, so the title and message
    /// fields must be assigned.
    /// </summary>
    private void Create(Canvas messageManager, string title, string message)
    {
        this.messageManager = messageManager;
        this.title.text = title;
        this.message.text = message;
    }
    private void Close()
    {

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
