// Stand-in for UnityEngine.EventSystems.ISubmitHandler: receives a submit on the selected object.
namespace UnityEngine.EventSystems
{
    public interface ISubmitHandler : IEventSystemHandler { void OnSubmit(BaseEventData eventData); }
}
