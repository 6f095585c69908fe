// Stand-in for UnityEngine.Playables.PlayableDirector: present so `using UnityEngine.Playables;` resolves; the scripts call none of its members.
namespace UnityEngine.Playables
{
    public class PlayableDirector : Behaviour
    {
    }
}
