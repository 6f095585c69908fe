// Stand-in for UnityEngine.Networking.DownloadHandler: receives a web response body.
using System;
using System.Text;

namespace UnityEngine.Networking
{
    public class DownloadHandler : IDisposable
    {
        internal byte[] received;
        internal bool complete;

        public byte[] data { get { return GetData(); } }
        public string text { get { return GetText(); } }
        public bool isDone { get { return complete; } }
        public string error { get; internal set; }

        protected virtual byte[] GetData() { return received; }
        /// <summary>
        /// Always decodes the body as UTF-8; Unity uses the charset named in the response's
        /// Content-Type and falls back to UTF-8.
        /// </summary>
        protected virtual string GetText() { byte[] d = GetData(); return d == null ? "" : Encoding.UTF8.GetString(d); }
        internal virtual void Receive(byte[] bytes) { received = bytes; complete = true; }
        public virtual void Dispose() { }
    }
}
