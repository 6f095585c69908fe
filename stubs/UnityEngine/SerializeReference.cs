// Stand-in for UnityEngine.SerializeReference: inspector attribute (kept, no effect).
using System;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeReference : Attribute
    {
        public SerializeReference() { }
    }
}
