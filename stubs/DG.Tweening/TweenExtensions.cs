// Stand-in for DG.Tweening.TweenExtensions: control calls on a tween (IsActive, Kill).
namespace DG.Tweening
{
    public static class TweenExtensions
    {
        public static bool IsActive(this Tween t)
        {
            return t != null && t.active;
        }

        public static void Kill(this Tween t, bool complete = false)
        {
            if (t == null || !t.active) return;
            if (complete) t.Finish(true);
            else DOTween.Remove(t);
        }
    }
}
