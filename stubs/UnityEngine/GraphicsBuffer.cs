// Stand-in for UnityEngine.GraphicsBuffer: present so `using static UnityEngine.GraphicsBuffer;` resolves; the scripts use none of its members.
namespace UnityEngine
{
    public class GraphicsBuffer
    {
    }
}
