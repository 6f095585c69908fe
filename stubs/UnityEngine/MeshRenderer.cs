// Stand-in for UnityEngine.MeshRenderer: the Renderer that shows its object's MeshFilter mesh; draws nothing.
namespace UnityEngine
{
    [DisallowMultipleComponent]
    public class MeshRenderer : Renderer
    {
    }
}
