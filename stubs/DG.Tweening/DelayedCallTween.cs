// Stand-in helper for DG.Tweening: the tween DOVirtual.DelayedCall makes; it only waits and then runs its callback.
namespace DG.Tweening
{
    internal sealed class DelayedCallTween : Tween
    {
        internal DelayedCallTween(float delay, TweenCallback callback, bool ignoreTimeScale)
        {
            duration = delay;
            onComplete = callback;
            isIndependentUpdate = ignoreTimeScale;
            easeType = DG.Tweening.Ease.Linear;
        }
    }
}
