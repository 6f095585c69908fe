// Stand-in for UnityEngine.Serialization.FormerlySerializedAsAttribute: old field name (kept, no effect).
using System;

namespace UnityEngine.Serialization
{
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true, Inherited = false)]
    public class FormerlySerializedAsAttribute : Attribute
    {
        readonly string oldNameValue;
        public FormerlySerializedAsAttribute(string oldName) { oldNameValue = oldName; }
    }
}
