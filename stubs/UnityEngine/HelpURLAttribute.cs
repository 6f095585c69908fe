// Stand-in for UnityEngine.HelpURLAttribute: script attribute (kept, no effect).
using System;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Class)]
    public class HelpURLAttribute : Attribute
    {
        public HelpURLAttribute(string url) { }
    }
}
