/*
 * A single on-screen tooltip that follows the mouse each frame and stays inside its canvas. Awake
 * registers it as the static Instance and hides it. Show fills in the texts, lets the layout
 * element wrap only for long text, rebuilds the layout and positions the tooltip before making it
 * visible. Hide deactivates it.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class Tooltip : MonoBehaviour
{
    [SerializeField] private int characterWrapLimit = 30;
    [SerializeField] private TMP_Text headerText;
    [SerializeField] private TMP_Text contentText;
    [SerializeField] private LayoutElement layoutElement;
    [SerializeField] Vector2 offset = new Vector2(32, -32);

    [SerializeField] private RectTransform rectTransform;
    [SerializeField] private RectTransform canvasRectTransform;
    [SerializeField] private Canvas canvas;
    [SerializeField] private CanvasGroup canvasGroup;

    public static Tooltip Instance { get; private set; }
    void Awake()
    {
        Instance = this;
        if (canvasGroup == null)
        {
            canvasGroup = GetComponent<CanvasGroup>();
        }
        gameObject.SetActive(false);
    }

    void Update()
    {
        UpdatePosition();
    }

    void UpdatePosition()
    {
        // Определяем камеру, необходимую для преобразования координат
        Camera uiCamera = null;
        // Screen Space Overlay canvases convert without a camera; the other render modes need the
        // canvas camera.
        if (canvas != null && canvas.renderMode != RenderMode.ScreenSpaceOverlay)
        {
            uiCamera = canvas.worldCamera;
        }

        // Позиция мыши в локальных координатах RectTransform-а родителя (Canvas)
        Vector2 mouseLocalPos;
        RectTransformUtility.ScreenPointToLocalPointInRectangle(
            canvasRectTransform,
            Input.mousePosition,
            uiCamera,
            out mouseLocalPos
        );

        // Текущие размеры холста
        Vector2 canvasSize = canvasRectTransform.rect.size;

        // Корректируем позицию с учётом pivot холста (чтобы координаты были относительно левого верхнего угла)
        Vector2 desiredAnchoredPos = mouseLocalPos + (canvasSize * canvasRectTransform.pivot);
        // Example: on a centered 1920x1080 canvas, a cursor at local (0,0) becomes (960,540). The
        // default offset (32,-32) then places the tooltip right of and below the cursor.
        desiredAnchoredPos += offset;

        // Текущие размеры тултипа
        Vector2 tooltipSize = rectTransform.rect.size;
        Vector2 tooltipPivot = rectTransform.pivot;

        // Вычисляем допустимые границы для угла тултипа так, чтобы он не выходил за границы холста
        float minX = tooltipSize.x * tooltipPivot.x;
        float maxX = canvasSize.x - tooltipSize.x * (1 - tooltipPivot.x);
        float minY = tooltipSize.y * tooltipPivot.y;
        float maxY = canvasSize.y - tooltipSize.y * (1 - tooltipPivot.y);

        // Зажимаем итоговую позицию в пределах вычисленных границ
        desiredAnchoredPos.x = Mathf.Clamp(desiredAnchoredPos.x, minX, maxX);
        desiredAnchoredPos.y = Mathf.Clamp(desiredAnchoredPos.y, minY, maxY);

        // Применяем вычисленную позицию
        rectTransform.anchoredPosition = desiredAnchoredPos;
    }

    public static void Show(string header, string content)
    {
        Instance.gameObject.SetActive(true);

        // Optional
        if (Instance.canvasGroup != null)
        {
            // Kept invisible while the text and layout change, so a frame with a stale size or
            // position never shows.
            Instance.canvasGroup.alpha = 0;
        }

        // Выключаем объект header, если текст пустой или null
        if (!string.IsNullOrEmpty(header))
        {
            Instance.headerText.gameObject.SetActive(true);
            Instance.headerText.text = header;
        }
        else
        {
            Instance.headerText.gameObject.SetActive(false);
            Instance.headerText.text = "";
        }

        Instance.contentText.text = content;

        // With the default limit of 30, a 45-character content turns the layout element on, while
        // a 20-character header and a 20-character content leave it off.
        Instance.layoutElement.enabled = (Instance.headerText.text.Length > Instance.characterWrapLimit || Instance.contentText.text.Length > Instance.characterWrapLimit) ? true : false;

        // Layout is rebuilt right away so UpdatePosition clamps using the new size instead of the
        // size for the previous text.
        Canvas.ForceUpdateCanvases();
        UnityEngine.UI.LayoutRebuilder.ForceRebuildLayoutImmediate(Instance.rectTransform);
        Instance.UpdatePosition();

        if (Instance.canvasGroup != null)
        {
            Instance.canvasGroup.alpha = 1;
        }
    }

    public static void Hide()
    {
        // Does nothing when no Instance has been registered.
        if (Instance != null && Instance.gameObject != null)
        {
            Instance.gameObject.SetActive(false);
        }
    }
}
