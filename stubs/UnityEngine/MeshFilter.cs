// Stand-in for UnityEngine.MeshFilter: holds the mesh of its game object; reading `mesh` gives this filter its own copy, as Unity does.
namespace UnityEngine
{
    [DisallowMultipleComponent]
    public class MeshFilter : Component
    {
        private Mesh sharedMeshValue;

        public Mesh sharedMesh
        {
            get { return sharedMeshValue; }
            set { sharedMeshValue = value; }
        }

        public Mesh mesh
        {
            get
            {
                if (sharedMeshValue == null)
                {
                    sharedMeshValue = new Mesh();
                    sharedMeshValue.instanceOwner = this;
                }
                else if (!ReferenceEquals(sharedMeshValue.instanceOwner, this))
                {
                    sharedMeshValue = sharedMeshValue.CloneInstance();
                    sharedMeshValue.instanceOwner = this;
                }
                return sharedMeshValue;
            }
            set { sharedMeshValue = value; }
        }
    }
}
