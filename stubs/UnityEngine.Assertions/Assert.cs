// Stand-in for UnityEngine.Assertions.Assert: failed checks log an assertion line (Unity's default behaviour).
namespace UnityEngine.Assertions
{
    public static class Assert
    {
        public static void IsTrue(bool condition) { IsTrue(condition, null); }
        public static void IsTrue(bool condition, string message) { if (!condition) Debug.LogAssertion("Assertion failed. Value was False" + (message == null ? "" : " " + message)); }
        public static void IsNotNull(object value) { IsNotNull(value, null); }
        public static void IsNotNull(object value, string message)
        {
            bool isNull = value is Object ? !(Object)value : value == null;
            if (isNull) Debug.LogAssertion("Assertion failed. Value was Null" + (message == null ? "" : " " + message));
        }
    }
}
