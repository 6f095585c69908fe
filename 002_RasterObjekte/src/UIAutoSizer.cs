using UnityEngine;
using UnityEngine.UI;


/// <summary>
/// Scrip which automatically resizes UI accordingly to the changes in content
/// </summary>
[ExecuteInEditMode]
[RequireComponent(typeof(VerticalLayoutGroup))]
public class UIAutoSizer : MonoBehaviour
{
    [Header("Reference")]
    [SerializeField] private RectTransform rectTransform;
    [SerializeField] private VerticalLayoutGroup verticalLayoutGroup;
    
    [Header("Parameters")]
    
    [SerializeField] private bool resizeWidth;
    [SerializeField] private bool resizeHeight;
    [SerializeField] private bool resizeOnUpdate;
    
    // Start is called before the first frame update
    void Start()
    {
        // The references fall back to this object's own components when they are not assigned in
        // the inspector.
        if (rectTransform == null)
        {
            rectTransform = GetComponent<RectTransform>();
        }
        
        if (verticalLayoutGroup == null)
        {
            verticalLayoutGroup = GetComponent<VerticalLayoutGroup>();
        }
    }

    // Update is called once per frame
    void Update()
    {
        if (!resizeOnUpdate)
        {
            return;
        }
        
        // An axis that is not resized keeps its current size, and the other axis follows the
        // layout group's preferred size.
        Vector2 size = new Vector2(rectTransform.sizeDelta.x, rectTransform.sizeDelta.y);
        if (resizeWidth)
        {
            size.x = verticalLayoutGroup.preferredWidth;
        }
        
        if (resizeHeight)
        {
            size.y = verticalLayoutGroup.preferredHeight;
        }
        
        rectTransform.sizeDelta = new Vector2(size.x, size.y);
    }
}
