// Stand-in for UnityEngine.Assertions.Assert: failed checks log an assertion line (Unity's default behaviour).
namespace UnityEngine.Assertions
{
    public static class Assert
    {
    }
}
