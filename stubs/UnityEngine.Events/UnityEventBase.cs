// Stand-in for UnityEngine.Events.UnityEventBase: the listener list shared by every UnityEvent form.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Events
{
    [Serializable]
    public abstract class UnityEventBase
    {
        private readonly List<Delegate> listeners = new List<Delegate>();
        // Listeners set in the inspector (persistent): called before the runtime ones, kept by RemoveAllListeners.
        private readonly List<Delegate> persistent = new List<Delegate>();

        internal void AddPersistentDelegate(Delegate call)
        {
            if (call != null) persistent.Add(call);
        }

        protected void AddDelegate(Delegate call)
        {
            if (call != null) listeners.Add(call);
        }

        protected void RemoveDelegate(Delegate call)
        {
            // Unity removes every registration of the same target and method.
            listeners.RemoveAll(d => d.Equals(call));
        }

        /// <summary>Listeners as they were when the call started; changes during Invoke apply to the next one.
        /// As in Unity, a listener whose target is a destroyed Object is skipped (checked as its turn comes).</summary>
        protected IEnumerable<Delegate> Snapshot()
        {
            foreach (Delegate d in persistent.Concat(listeners).ToArray())
            {
                UnityEngine.Object target = d.Target as UnityEngine.Object;
                if (ReferenceEquals(target, null) || target != null) yield return d;
            }
        }

        public void RemoveAllListeners()
        {
            listeners.Clear();
        }

        public override string ToString()
        {
            return base.ToString() + " " + GetType().FullName;
        }
    }
}
