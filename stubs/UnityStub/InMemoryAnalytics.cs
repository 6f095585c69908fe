// Host-side analytics for the stand-in of Unity.Services.Analytics: records collection state and events in memory; nothing leaves the machine.
using System.Collections.Generic;
using Unity.Services.Analytics;

namespace UnityStub
{
    public sealed class InMemoryAnalytics : IAnalyticsService
    {
        /// <summary>Events recorded while collecting; Flush moves them to Sent.</summary>
        public readonly List<Event> Recorded = new List<Event>();
        public readonly List<Event> Sent = new List<Event>();

        public InMemoryAnalytics()
        {
            Engine.Resetting += Reset;
        }

        public bool Collecting { get; private set; }
        public bool DeletionRequested { get; private set; }

        public void StartDataCollection()
        {
            Collecting = true;
            DeletionRequested = false;
        }

        public void StopDataCollection()
        {
            Collecting = false;
        }

        public void RequestDataDeletion()
        {
            Collecting = false;
            DeletionRequested = true;
            Recorded.Clear();
            Sent.Clear();
        }

        /// <summary>Like the service, events are dropped while collection is off.</summary>
        public void RecordEvent(Event e)
        {
            if (!Collecting || e == null) return;
            Recorded.Add(e);
        }

        public void Flush()
        {
            Sent.AddRange(Recorded);
            Recorded.Clear();
        }

        /// <summary>Back to the state of a fresh run.</summary>
        public void Reset()
        {
            Collecting = false;
            DeletionRequested = false;
            Recorded.Clear();
            Sent.Clear();
        }
    }
}
