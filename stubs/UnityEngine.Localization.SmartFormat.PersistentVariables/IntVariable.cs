// Stand-in for UnityEngine.Localization.SmartFormat.PersistentVariables.IntVariable: an int variable of a smart string.
using System;

namespace UnityEngine.Localization.SmartFormat.PersistentVariables
{
    [Serializable]
    public class IntVariable : Variable<int> { }
}
