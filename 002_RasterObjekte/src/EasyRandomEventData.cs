using System;
using System.Collections.Generic;

/// <summary>
/// A country's random events: those waiting to be shown and those already answered.
/// </summary>
[Serializable]
public class EasyRandomEventData
{
    public List<EasyIngameEvent> PendingEasyRandomEvents = new List<EasyIngameEvent>();
    public List<EasyIngameEvent> OccuredEasyRandomEvents = new List<EasyIngameEvent>();

    /// <summary>
    /// Fallback indexes of the answered events; AI-generated events have none and are left out.
    /// </summary>
    public List<int> GetAllOccuredFallbackEventIds()
    {
        List<int> ids = new List<int>();
        for (int i = 0; i < OccuredEasyRandomEvents.Count; i++)
        {
            if (!OccuredEasyRandomEvents[i].IsRuntimeAIGenerated)
                ids.Add(OccuredEasyRandomEvents[i].FallbackEventIndex);
        }
        return ids;
    }
}
