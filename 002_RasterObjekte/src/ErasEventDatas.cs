using System;
using System.Collections.Generic;

/// <summary>
/// The session's era events: who got each event and when, and the extra state some events keep.
/// </summary>
[Serializable]
public class ErasEventDatas
{
    public List<OccurredErasEventReport> OccurredErasEventReports = new List<OccurredErasEventReport>();
    public List<ErasEventState> AdditionalErasEventStates = new List<ErasEventState>();
}
