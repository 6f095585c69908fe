/*
 * Fades a CanvasGroup with DOTween using the configured delay, duration and ease, and plays a
 * fade-in whenever StartTween runs.
 */
using DG.Tweening;
using UnityEngine;

public class CanvasGroupAppearance : BaseTween
{
    [SerializeField] CanvasGroup canvasGroup;
    [SerializeField] float delay;

    [SerializeField] float tweenTime = 0.5f;
    [SerializeField] Ease easeMode = Ease.OutQuad;
    public void FadeIn()
    {
        // Alpha is reset first so every fade-in starts from fully transparent, even if an earlier
        // fade left the group partly visible.
        canvasGroup.alpha = 0f;
        canvasGroup.DOFade(1f, tweenTime).SetDelay(delay).SetEase(easeMode);
    }
    public void FadeOut()
    {
        canvasGroup.DOFade(0f, tweenTime).SetDelay(delay).SetEase(easeMode);
    }

    public override void StartTween()
    {
        if (canvasGroup == null)
        {
            Debug.LogError("Tween: canvasGroup == null");
            return;
        }
        FadeIn();
    }
    private void OnDestroy()
    {
        // Passing true completes any running fade before it is killed.
        canvasGroup.DOKill(true);
    }
}
