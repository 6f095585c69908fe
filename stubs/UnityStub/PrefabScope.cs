// Scope from UnityStub.Engine.Prefabs(): GameObjects made inside it are prefabs (kept aside, no messages).
using System;

namespace UnityStub
{
    internal sealed class PrefabScope : IDisposable
    {
        bool disposed;
        public void Dispose() { if (disposed) return; disposed = true; Engine.prefabDepth--; }
    }
}
