using UnityEngine;

public class MenueEndeScript : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    /// <summary>
    /// GUI.Label is only valid during OnGUI, so this label from a mouse event is not expected to be
    /// drawn.
    /// </summary>
    public void OnMouseOver()
    {
        GUI.Label(new Rect(10, 10, 100, 20), "Testtooltip");

    }
}
