// Stand-in for DG.Tweening.DOVirtual: tweens with no target, here the delayed call.
namespace DG.Tweening
{
    public static class DOVirtual
    {
        public static Tween DelayedCall(float delay, TweenCallback callback, bool ignoreTimeScale = true)
        {
            return new DelayedCallTween(delay, callback, ignoreTimeScale);
        }
    }
}
