// Stand-in for UnityEngine.PhysicMaterial: friction and bounce settings, kept as state.
namespace UnityEngine
{
    public class PhysicMaterial : Object
    {
        public PhysicMaterial() { name = ""; dynamicFriction = 0.6f; staticFriction = 0.6f; }

        public PhysicMaterial(string name) : this() { this.name = name; }

        internal PhysicMaterial(PhysicMaterial source)
        {
            name = source.name + " (Instance)";
            dynamicFriction = source.dynamicFriction;
            staticFriction = source.staticFriction;
            bounciness = source.bounciness;
        }

        public float dynamicFriction { get; set; }
        public float staticFriction { get; set; }
        public float bounciness { get; set; }
    }
}
