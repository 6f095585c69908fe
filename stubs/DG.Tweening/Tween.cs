// Stand-in for DG.Tweening.Tween: one running tween; it waits its delay, moves its value along the ease over its duration from the engine's frame loop, then completes with its callback.
using UnityEngine;

namespace DG.Tweening
{
    public abstract class Tween
    {
        public object target;
        public TweenCallback onComplete;

        internal float delay;
        internal float duration;
        internal float elapsedDelay;
        internal float elapsed;
        internal bool isFrom;
        internal bool started;
        internal bool active = true;
        internal bool isIndependentUpdate;
        internal Ease easeType = DOTween.defaultEaseType;
        internal AnimationCurve customEase;

        internal Tween()
        {
            DOTween.Add(this);
        }

        /// <summary>Reads the start (or end, for From) value from the target when the tween begins.</summary>
        internal virtual void Startup() { }

        /// <summary>Puts the target at the given eased progress (0 start, 1 end).</summary>
        internal virtual void Apply(float easedProgress) { }

        internal float Eased(float t)
        {
            if (customEase != null) return customEase.Evaluate(t);
            return EaseCurves.Evaluate(easeType, t);
        }

        internal bool TargetGone
        {
            get
            {
                Object o = target as Object;
                return !ReferenceEquals(o, null) && o == null;
            }
        }

        internal void EnsureStarted()
        {
            if (started) return;
            started = true;
            Startup();
        }

        /// <summary>Advances by dt seconds; a finished tween leaves the list. A destroyed target ends it silently.</summary>
        internal void Advance(float dt)
        {
            if (!active) return;
            if (TargetGone) { DOTween.Remove(this); return; }
            if (elapsedDelay < delay)
            {
                elapsedDelay += dt;
                if (elapsedDelay < delay) return;
                dt = elapsedDelay - delay;
            }
            EnsureStarted();
            elapsed += dt;
            if (elapsed >= duration)
            {
                Finish(true);
                return;
            }
            Apply(Eased(duration > 0f ? elapsed / duration : 1f));
        }

        /// <summary>Jumps to the end; with callback, runs OnComplete.</summary>
        internal void Finish(bool callback)
        {
            if (!active) return;
            EnsureStarted();
            elapsed = duration;
            Apply(Eased(1f));
            DOTween.Remove(this);
            if (callback && onComplete != null) onComplete();
        }
    }
}
