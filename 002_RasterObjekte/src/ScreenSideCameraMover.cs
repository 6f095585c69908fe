using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// While the pointer stays over this edge area, input reaches the virtual button every frame, so
/// scrolling continues until the pointer leaves.
/// </summary>
public class ScreenSideCameraMover : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
{

    [SerializeField] private VirtualInputButton virtualInputButton;

    private bool isEntered;
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        if (isEntered)
        {
            virtualInputButton.RecieveInput();
        }
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        isEntered = true;
    }
    public void OnPointerExit(PointerEventData eventData)
    {
        isEntered = false;
    }
}
