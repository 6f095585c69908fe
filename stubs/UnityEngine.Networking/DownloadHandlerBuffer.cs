// Stand-in for UnityEngine.Networking.DownloadHandlerBuffer: keeps the response body in memory.
namespace UnityEngine.Networking
{
    public class DownloadHandlerBuffer : DownloadHandler
    {
        public DownloadHandlerBuffer() { }
    }
}
