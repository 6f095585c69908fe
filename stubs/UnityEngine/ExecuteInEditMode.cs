// Stand-in for UnityEngine.ExecuteInEditMode: script attribute (kept, no effect).
using System;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Class)]
    public class ExecuteInEditMode : Attribute
    {

    }
}
