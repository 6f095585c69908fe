/*
 * Gives a UI button a parallax hover: while the pointer is over it, the button shifts toward the
 * pointer and an optional background shifts the opposite way, and both snap back on exit. Awake
 * records the resting anchored positions that every offset is added to, and hides the background
 * until the pointer enters. The move handler acts only between enter and exit, because isHovered
 * gates it.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class FancyButtonEffect : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler, IPointerMoveHandler
{
    [SerializeField] private float backgroundMoveAmount = 20f;
    [SerializeField] private float buttonMoveAmount = 5f;

    [SerializeField] private RectTransform backgroundImage;

    private RectTransform buttonRect;
    private Vector2 buttonCenter;
    private bool isHovered = false;

    private Vector2 startButtonAnchoredPos;
    private Vector2 startBgAnchoredPos;

    void Awake()
    {
        buttonRect = GetComponent<RectTransform>();
        startButtonAnchoredPos = buttonRect.anchoredPosition;

        if (backgroundImage != null)
        {
            startBgAnchoredPos = backgroundImage.anchoredPosition;
            backgroundImage.gameObject.SetActive(false);
        }
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        isHovered = true;
        UpdateCenter();

        // Guarded like the exit and move handlers, so a button without a background still works.
        if (backgroundImage != null) backgroundImage.gameObject.SetActive(true);
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        isHovered = false;

        // Restoring the recorded resting positions drops whatever offset the last move applied.
        buttonRect.anchoredPosition = startButtonAnchoredPos;

        if (backgroundImage != null)
        {
            backgroundImage.anchoredPosition = startBgAnchoredPos;
            backgroundImage.gameObject.SetActive(false);
        }
    }

    public void OnPointerMove(PointerEventData eventData)
    {
        if (!isHovered) return;

        RectTransformUtility.ScreenPointToLocalPointInRectangle(
            buttonRect, eventData.position, eventData.pressEventCamera, out Vector2 localPointerPosition);

        // The pointer's position relative to the pivot is divided by half the size. For a 200-wide
        // button with a centered pivot, a pointer 50 units right gives x = 0.5, which moves the
        // button 2.5 units right with buttonMoveAmount 5 and the background 10 units left with
        // backgroundMoveAmount 20.
        Vector2 normalizedPos = new Vector2(
            localPointerPosition.x / (buttonRect.rect.width / 2f),
            localPointerPosition.y / (buttonRect.rect.height / 2f)
        );

        // Clamping keeps the offsets within plus or minus the move amounts, even when the local
        // point lies beyond the half-extent, for example with an off-center pivot.
        normalizedPos.x = Mathf.Clamp(normalizedPos.x, -1f, 1f);
        normalizedPos.y = Mathf.Clamp(normalizedPos.y, -1f, 1f);

        buttonRect.anchoredPosition = startButtonAnchoredPos + normalizedPos * buttonMoveAmount;

        if (backgroundImage != null)
        {
            backgroundImage.anchoredPosition = startBgAnchoredPos - normalizedPos * backgroundMoveAmount;
        }
    }

    private void UpdateCenter()
    {
        buttonCenter = buttonRect.rect.center;
    }
}
