// Stand-in for UnityEngine.Events.UnityAction: a parameterless callback delegate.
namespace UnityEngine.Events
{
    public delegate void UnityAction();
}
