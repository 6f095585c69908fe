// Stand-in for DG.Tweening.ShortcutExtensions: tween shortcuts on engine objects (scale axis, killing a target's tweens).
using UnityEngine;

namespace DG.Tweening
{
    public static class ShortcutExtensions
    {
        public static Tweener DOScaleY(this Transform target, float endValue, float duration)
        {
            return new FloatTweener(target,
                () => target.localScale.y,
                v => { Vector3 s = target.localScale; s.y = v; target.localScale = s; },
                endValue, duration);
        }

        public static int DOKill(this Component target, bool complete = false)
        {
            return DOTween.Kill(target, complete);
        }
    }
}
