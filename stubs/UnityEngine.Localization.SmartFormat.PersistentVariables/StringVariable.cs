// Stand-in for UnityEngine.Localization.SmartFormat.PersistentVariables.StringVariable: a string variable of a smart string.
using System;

namespace UnityEngine.Localization.SmartFormat.PersistentVariables
{
    [Serializable]
    public class StringVariable : Variable<string> { }
}
