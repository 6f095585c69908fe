using UnityEngine;

/// <summary>
/// Holds no state; its Start and Update callbacks do nothing.
/// </summary>
public class MessagesManager : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
