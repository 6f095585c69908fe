// Stand-in for UnityEditor.Events.UnityEventTools: the editor's way to set a listener as the inspector
// does (persistent: called before the runtime listeners and not removed by RemoveAllListeners).
using UnityEngine.Events;

namespace UnityEditor.Events
{
    public static class UnityEventTools
    {
        public static void AddPersistentListener(UnityEvent unityEvent, UnityAction call)
        {
            unityEvent.AddPersistentDelegate(call);
        }
    }
}
