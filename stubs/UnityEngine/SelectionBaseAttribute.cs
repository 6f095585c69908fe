// Stand-in for UnityEngine.SelectionBaseAttribute: script attribute (kept, no effect).
using System;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Class)]
    public class SelectionBaseAttribute : Attribute
    {

    }
}
