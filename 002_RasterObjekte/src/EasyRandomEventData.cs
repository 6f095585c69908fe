using System.Collections.Generic;

/// <summary>
/// A country's random AI events: the ones waiting for the player's answer and the answered ones.
/// </summary>
public class EasyRandomEventData
{
    public List<EasyIngameEvent> OccuredEasyRandomEvents = new List<EasyIngameEvent>();
    public List<EasyIngameEvent> PendingEasyRandomEvents = new List<EasyIngameEvent>();

    /// <summary>
    /// The fallback event indexes of the answered and the waiting events (AI-generated ones have none),
    /// so a fallback event is not offered twice.
    /// </summary>
    public List<int> GetAllOccuredFallbackEventIds()
    {
        List<int> ids = new List<int>();
        foreach (EasyIngameEvent item in OccuredEasyRandomEvents)
        {
            if (!item.IsRuntimeAIGenerated) ids.Add(item.FallbackEventIndex);
        }
        foreach (EasyIngameEvent item in PendingEasyRandomEvents)
        {
            if (!item.IsRuntimeAIGenerated) ids.Add(item.FallbackEventIndex);
        }
        return ids;
    }
}
