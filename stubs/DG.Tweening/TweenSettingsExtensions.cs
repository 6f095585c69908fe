// Stand-in for DG.Tweening.TweenSettingsExtensions: the chained settings of a tween (ease, delay, From, OnComplete, update mode).
using UnityEngine;

namespace DG.Tweening
{
    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween
        {
            if (t == null || !t.active) return t;
            t.easeType = ease == Ease.Unset ? DOTween.defaultEaseType : ease;
            t.customEase = null;
            return t;
        }

        public static T SetEase<T>(this T t, AnimationCurve animCurve) where T : Tween
        {
            if (t == null || !t.active) return t;
            t.easeType = Ease.INTERNAL_Custom;
            t.customEase = animCurve;
            return t;
        }

        public static T SetDelay<T>(this T t, float delay) where T : Tween
        {
            if (t == null || !t.active) return t;
            t.delay = delay;
            return t;
        }

        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
        {
            if (t == null || !t.active) return t;
            t.onComplete = action;
            return t;
        }

        /// <summary>The tween runs from the given value to the current one; the target jumps to the given value now.</summary>
        public static T From<T>(this T t) where T : Tweener
        {
            if (t == null || !t.active) return t;
            FloatTweener f = t as FloatTweener;
            if (f != null) f.MakeFrom();
            return t;
        }
    }
}
