// Stand-in for DG.Tweening.DOTweenModuleUI: tween shortcuts on UI objects (fading a CanvasGroup or an Image).
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public static class DOTweenModuleUI
    {
        public static Tweener DOFade(this CanvasGroup target, float endValue, float duration)
        {
            return new FloatTweener(target, () => target.alpha, v => target.alpha = v, endValue, duration);
        }

        public static Tweener DOFade(this Image target, float endValue, float duration)
        {
            return new FloatTweener(target,
                () => target.color.a,
                v => { Color c = target.color; c.a = v; target.color = c; },
                endValue, duration);
        }
    }
}
