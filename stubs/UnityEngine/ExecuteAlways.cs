// Stand-in for UnityEngine.ExecuteAlways: script attribute (kept, no effect).
using System;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Class)]
    public class ExecuteAlways : Attribute
    {

    }
}
