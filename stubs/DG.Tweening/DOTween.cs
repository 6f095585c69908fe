// Stand-in for DG.Tweening.DOTween: the list of running tweens, advanced once a frame from the engine's frame loop (or by ManualUpdate), and Kill by target.
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public static class DOTween
    {
        public static Ease defaultEaseType = Ease.OutQuad;

        private static readonly List<Tween> tweens = new List<Tween>();
        static DOTween()
        {
            // Advanced at the start of each frame, so a tween made during a frame first moves in the next one.
            UnityStub.Engine.FrameBegin += () => ManualUpdate(Time.deltaTime, Time.unscaledDeltaTime);
            UnityStub.Engine.Resetting += () => tweens.Clear();
        }

        internal static void Add(Tween t)
        {
            tweens.Add(t);
        }

        internal static void Remove(Tween t)
        {
            t.active = false;
            tweens.Remove(t);
        }

        /// <summary>Advances every running tween; tweens made during the pass start next time.</summary>
        public static void ManualUpdate(float deltaTime, float unscaledDeltaTime)
        {
            foreach (Tween t in tweens.ToArray())
            {
                t.Advance(t.isIndependentUpdate ? unscaledDeltaTime : deltaTime);
            }
        }

        public static int Kill(object targetOrId, bool complete = false)
        {
            int n = 0;
            foreach (Tween t in tweens.ToArray())
            {
                if (!t.active) continue;
                if (!Equals(t.target, targetOrId)) continue;
                if (complete) t.Finish(true);
                else Remove(t);
                n++;
            }
            return n;
        }
    }
}
