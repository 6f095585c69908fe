/*
 * Saved event state records: an event id, plus a region id for region hero events.
 */
using UnityEngine;
using Object = UnityEngine.Object;

public class ErasEventState
{
    public string eventId;
}

public class RandomRegionHeroEventState : ErasEventState
{
    public int regionId;
}
