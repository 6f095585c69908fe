// Stand-in for UnityEngine.ISerializationCallbackReceiver: serialization callbacks (JsonUtility calls them).
namespace UnityEngine
{
    public interface ISerializationCallbackReceiver
    {
        void OnBeforeSerialize();
        void OnAfterDeserialize();
    }
}
