// Stand-in helper for DG.Tweening: a Tweener over one float read and written through the target's property (alpha, a scale axis).
using System;

namespace DG.Tweening
{
    internal sealed class FloatTweener : Tweener
    {
        private readonly Func<float> getter;
        private readonly Action<float> setter;
        private float startValue;
        private float endValue;

        internal FloatTweener(object target, Func<float> getter, Action<float> setter, float endValue, float duration)
        {
            this.target = target;
            this.getter = getter;
            this.setter = setter;
            this.endValue = endValue;
            this.duration = duration;
        }

        /// <summary>From: the given value becomes the start, the current value the end, and the target jumps to the start at once.</summary>
        internal void MakeFrom()
        {
            if (started) return;
            isFrom = true;
            started = true;
            startValue = endValue;
            endValue = getter();
            setter(startValue);
        }

        internal override void Startup()
        {
            startValue = getter();
        }

        internal override void Apply(float easedProgress)
        {
            setter(startValue + (endValue - startValue) * easedProgress);
        }
    }
}
