// Stand-in for UnityEngine.EventSystems.IPointerExitHandler: receives the pointer leaving the object.
namespace UnityEngine.EventSystems
{
    public interface IPointerExitHandler : IEventSystemHandler { void OnPointerExit(PointerEventData eventData); }
}
