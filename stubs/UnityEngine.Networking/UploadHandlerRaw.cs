// Stand-in for UnityEngine.Networking.UploadHandlerRaw: sends a byte array.
namespace UnityEngine.Networking
{
    public class UploadHandlerRaw : UploadHandler
    {
        public UploadHandlerRaw(byte[] data) { payload = data; }
    }
}
