// Stand-in for UnityEngine.AI.NavMeshAgent: present so `using UnityEngine.AI;` resolves; the scripts call none of its members.
namespace UnityEngine.AI
{
    public class NavMeshAgent : Behaviour
    {
    }
}
