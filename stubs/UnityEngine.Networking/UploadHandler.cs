// Stand-in for UnityEngine.Networking.UploadHandler: the body a web request sends.
using System;

namespace UnityEngine.Networking
{
    public class UploadHandler : IDisposable
    {
        internal byte[] payload;
        public byte[] data { get { return payload; } }
        public string contentType { get; set; }
        public float progress { get { return 1f; } }
        public virtual void Dispose() { }
    }
}
