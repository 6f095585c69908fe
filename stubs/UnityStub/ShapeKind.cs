// Stand-in helper (not Unity API): the kinds of world-space shape the physics queries work on.
namespace UnityStub
{
    internal enum ShapeKind
    {
        Box,
        Sphere,
        Capsule
    }
}
