/*
 * Gives a UI button a parallax hover: while the pointer is over it, the content leans toward the
 * cursor and a background rect shifts the opposite way. OnPointerEnter shows the background and
 * starts HoverRoutine, which reads the cursor every frame and eases both rects with SmoothDamp for
 * as long as isHovering stays true. Leaving the button or disabling it clears isHovering and hides
 * the background. The routine then eases both rects back to the positions captured in Awake and
 * snaps them there. OnEnable resets those positions, so a disable during a hover leaves no lasting
 * offset.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.EventSystems;

[RequireComponent(typeof(RectTransform))]
public class ButtonHoverEffect : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
{
    [Header("References")]
    [SerializeField] private RectTransform backgroundRect;   // Fullscreen background (behind content)
    [SerializeField] private RectTransform contentRect;      // Button visuals (icons etc.)

    [Header("Background (opposite)")]
    [Tooltip("Max distance in pixels background can move from its original anchoredPosition (X).")]
    [SerializeField] private float bgMaxDistanceX = 40f;
    [Tooltip("Max distance in pixels background can move from its original anchoredPosition (Y).")]
    [SerializeField] private float bgMaxDistanceY = 40f;
    [Tooltip("Multiplier applied to cursor local offset when mirroring.")]
    [SerializeField] private float bgOffsetMultiplier = 0.5f;
    [Tooltip("Smoothing time for background movement.")]
    [SerializeField] private float bgSmoothTime = 0.08f;

    [Header("Button (toward cursor)")]
    [Tooltip("Max distance (px) the button content moves toward the cursor (X).")]
    [SerializeField] private float btnMoveStrengthX = 8f;
    [Tooltip("Max distance (px) the button content moves toward the cursor (Y).")]
    [UnityEngine.Serialization.FormerlySerializedAs("btnMoveStrength")]
    [SerializeField] private float btnMoveStrengthY = 8f;
    [Tooltip("Smoothing time for button movement.")]
    [SerializeField] private float btnSmoothTime = 0.06f;

    private Canvas parentCanvas;
    private RectTransform rect;
    /// <summary>
    /// Rest positions are captured once in Awake. Every target and reset is measured from them, so
    /// any later repositioning of these rects is overwritten.
    /// </summary>
    private Vector2 originalBgPos;
    private Vector2 originalBtnPos;
    /// <summary>
    /// SmoothDamp velocities, kept across frames and across hovers.
    /// </summary>
    private Vector2 bgVelocity;
    private Vector2 btnVelocity;
    private bool isHovering;
    private Coroutine hoverCoroutine;

    void Awake()
    {
        rect = GetComponent<RectTransform>();
        parentCanvas = GetComponentInParent<Canvas>();

        if (backgroundRect == null || contentRect == null)
            Debug.LogWarning($"{name}: assign Background and Content RectTransforms in inspector.");

        originalBgPos = (bool)backgroundRect ? backgroundRect.anchoredPosition : Vector2.zero;
        originalBtnPos = (bool)contentRect ? contentRect.anchoredPosition : Vector2.zero;
        // Hides the background so it appears only while hovered. Both references must be assigned,
        // since later code uses them without checks.
        backgroundRect.gameObject.SetActive(false);
    }

    void OnEnable()
    {
        ResetPositions();
    }

    void OnDisable()
    {
        // Stops the routine and clears the hover state, leaving the rects wherever they were until
        // OnEnable resets them.
        StopHoverCoroutine();
        Unhover();
    }

    IEnumerator HoverRoutine()
    {
        // ScreenPointToLocalPointInRectangle takes a null camera for Screen Space Overlay canvases
        // and the canvas camera otherwise.
        Camera cam = (parentCanvas != null && parentCanvas.renderMode != RenderMode.ScreenSpaceOverlay)
                     ? parentCanvas.worldCamera : null;

        while (isHovering)
        {
            Vector2 mousePos = Input.mousePosition;
            // With default settings and the cursor on the right edge of a rect with a centered
            // pivot, localPoint.x is half the width, giving an offset of 1. The background target
            // is then 20 px left of rest (40 x 0.5) and the content target 8 px right.
            RectTransformUtility.ScreenPointToLocalPointInRectangle(rect, mousePos, cam, out Vector2 localPoint);

            // Normalized offset in [-1, 1] based on pivot/center of the button rect.
            Vector2 normalizedOffset = new Vector2(
                Mathf.Clamp(localPoint.x / (rect.rect.width * 0.5f), -1f, 1f),
                Mathf.Clamp(localPoint.y / (rect.rect.height * 0.5f), -1f, 1f)
            );

            // ---- Opposite background: mirrored bounded motion ----
            // Mirror point: opposite side of cursor.
            Vector2 mirrorFocus = new Vector2(-normalizedOffset.x, -normalizedOffset.y);

            // Compute target anchored position relative to original
            Vector2 periodicAnchored = originalBgPos + new Vector2(
                mirrorFocus.x * bgMaxDistanceX * bgOffsetMultiplier,
                mirrorFocus.y * bgMaxDistanceY * bgOffsetMultiplier
            );

            // Button target anchored position (moves toward cursor normalized offset)
            Vector2 btnTargetAnchored = originalBtnPos + new Vector2(
                normalizedOffset.x * btnMoveStrengthX,
                normalizedOffset.y * btnMoveStrengthY
            );

            // Smoothly move both to their targets
            backgroundRect.anchoredPosition = Vector2.SmoothDamp(backgroundRect.anchoredPosition, periodicAnchored, ref bgVelocity, bgSmoothTime);
            contentRect.anchoredPosition = Vector2.SmoothDamp(contentRect.anchoredPosition, btnTargetAnchored, ref btnVelocity, btnSmoothTime);

            yield return null;
        }

        // When not hovering, smoothly return both to original positions and remove hover state
        while ((backgroundRect.anchoredPosition - originalBgPos).sqrMagnitude > 0.0001f ||
               (contentRect.anchoredPosition - originalBtnPos).sqrMagnitude > 0.0001f)
        {
            // Stops once both rects are within 0.01 px of rest, a squared distance of 0.0001. The
            // background is already hidden during this return.
            backgroundRect.anchoredPosition = Vector2.SmoothDamp(backgroundRect.anchoredPosition, originalBgPos, ref bgVelocity, bgSmoothTime);
            contentRect.anchoredPosition = Vector2.SmoothDamp(contentRect.anchoredPosition, originalBtnPos, ref btnVelocity, btnSmoothTime);
            yield return null;
        }

        // The snap removes the tiny leftover offset that SmoothDamp leaves.
        ResetPositions();
    }

    void ResetPositions()
    {
        backgroundRect.anchoredPosition = originalBgPos;
        contentRect.anchoredPosition = originalBtnPos;
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        isHovering = true;

        if (backgroundRect != null)
            backgroundRect.gameObject.SetActive(true);

        // Stopping any running routine first keeps a single routine driving the rects and the
        // shared velocities when the pointer re-enters during the return.
        StopHoverCoroutine();
        hoverCoroutine = StartCoroutine(HoverRoutine());
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        Unhover();
    }

    /// <summary>
    /// Only clears the flag and hides the background; the running routine sees the flag on its next
    /// frame and handles the return.
    /// </summary>
    void Unhover()
    {
        isHovering = false;

        if (backgroundRect != null)
            backgroundRect.gameObject.SetActive(false);
    }

    void StopHoverCoroutine()
    {
        if (hoverCoroutine != null)
        {
            StopCoroutine(hoverCoroutine);
            hoverCoroutine = null;
        }
    }
}
