// Stand-in for UnityEngine.EventSystems.IEventSystemHandler: the marker every UI event handler interface extends.
namespace UnityEngine.EventSystems
{
    public interface IEventSystemHandler { }
}
