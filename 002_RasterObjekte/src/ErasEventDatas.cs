using System.Collections.Generic;

/// <summary>
/// The session's record of the era events: which have occurred, and the extra state some keep.
/// </summary>
public class ErasEventDatas
{
    public List<OccurredErasEventReport> OccurredErasEventReports = new List<OccurredErasEventReport>();
    public List<ErasEventState> AdditionalErasEventStates = new List<ErasEventState>();
}
