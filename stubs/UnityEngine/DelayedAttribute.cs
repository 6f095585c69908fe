// Stand-in for UnityEngine.DelayedAttribute: inspector attribute (kept, no effect).
using System;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Field)]
    public class DelayedAttribute : PropertyAttribute
    {

    }
}
