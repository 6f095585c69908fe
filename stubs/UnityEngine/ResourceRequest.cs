// Stand-in for UnityEngine.ResourceRequest: the result of Resources.LoadAsync (done at once).
namespace UnityEngine
{
    public class ResourceRequest : AsyncOperation
    {
        internal Object loaded;
        public Object asset { get { return loaded; } }
    }
}
