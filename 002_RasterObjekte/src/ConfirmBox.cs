/*
 * Shows a yes/no dialog that animates in on Start and, once answered, animates out and destroys
 * itself. Confirm and Cancel both close the window and start the close tween before raising
 * answerRecieved with true or false, so listeners get the answer while the box is still fading
 * out. The GameObject is destroyed only when the background fade completes.
 */
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class ConfirmBox : MonoBehaviour
{
    public UnityEvent<bool> answerRecieved = new UnityEvent<bool>();

    [SerializeField] private TMP_Text titleText;
    [SerializeField] private TMP_Text bodyText;
    [SerializeField] private StandartWindow standartWindow;
    [Header("For Tween")]
    [SerializeField] private RectTransform messageBoxTransform;
    [SerializeField] private Image backgroundImage;
    [SerializeField] AnimationCurve curve;

    [SerializeField] private RectTransform rectTransform;

    /// <summary>
    /// null for no replace
    /// </summary>
    /// <param name="bodyText"></param>
    /// <param name="titleText"></param>
    public void OverrideTexts(string bodyText = null, string titleText = null)
    {
        // A null argument leaves that text unchanged, while an empty string still replaces it.
        if (bodyText != null)
        {
            this.bodyText.text = bodyText;
        }

        if (titleText != null)
        {
            this.titleText.text = titleText;
        }
    }

    public void Confirm()
    {
        Die();
        answerRecieved?.Invoke(true);
    }

    public void Cancel()
    {
        Die();
        answerRecieved?.Invoke(false);
    }

    private void Die()
    {
        standartWindow.ForceClose();
        StartCloseTween();
    }


    private void Start()
    {
        standartWindow.Open();
        StartOpenTween();
    }

    private void StartOpenTween()
    {
        // From() runs the tween from a Y scale of 0 up to the current scale, so the box unfolds
        // vertically over 0.3 seconds.
        messageBoxTransform.DOScaleY(0f, 0.3f).From().SetEase(curve);

        backgroundImage.DOFade(0f, 0.4f).From();
    }

    private void StartCloseTween()
    {
        messageBoxTransform.DOScaleY(0f, 0.2f).SetEase(curve);

        // Destruction waits for this 0.3-second fade, which outlasts the 0.2-second scale-down.
        backgroundImage.DOFade(0f, 0.3f).OnComplete(() => { Destroy(gameObject); });
    }


    private void Update()
    {

    }
}
