// Stand-in for UnityEngine.UserAuthorization: webcam/microphone permission kinds.
namespace UnityEngine
{
    public enum UserAuthorization { WebCam = 1, Microphone = 2 }
}
