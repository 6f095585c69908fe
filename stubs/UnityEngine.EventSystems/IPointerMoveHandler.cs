// Stand-in for UnityEngine.EventSystems.IPointerMoveHandler: receives pointer moves over the object.
namespace UnityEngine.EventSystems
{
    public interface IPointerMoveHandler : IEventSystemHandler { void OnPointerMove(PointerEventData eventData); }
}
