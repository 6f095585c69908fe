// Stand-in for UnityEngine.Debug: logs one line per call to UnityStub.Engine.Log; drawing is a no-op.
using System;
using UnityStub;

namespace UnityEngine
{
    public class Debug
    {
        static string Text(object message) { return message == null ? "Null" : message.ToString(); }
        internal static void Write(string prefix, string text)
        {
            if (Engine.Log != null) Engine.Log.WriteLine(prefix + text);
        }

        public static void Log(object message) { Write("", Text(message)); }
        /// <summary>
        /// The context object is ignored here; in Unity it ties the console entry to that object.
        /// </summary>
        public static void Log(object message, Object context) { Write("", Text(message)); }
        public static void LogFormat(string format, params object[] args) { Write("", string.Format(format, args)); }
        public static void LogFormat(Object context, string format, params object[] args) { Write("", string.Format(format, args)); }
        public static void LogWarning(object message) { Write("warning: ", Text(message)); }
        public static void LogWarning(object message, Object context) { Write("warning: ", Text(message)); }
        public static void LogError(object message) { Write("error: ", Text(message)); }
        public static void LogError(object message, Object context) { Write("error: ", Text(message)); }
        /// <summary>
        /// Only the type, message and first stack frame are written, where Unity logs the whole
        /// trace.
        /// </summary>
        public static void LogException(Exception exception) { Write("exception: ", exception == null ? "Null" : exception.GetType().Name + ": " + exception.Message + " " + FirstFrame(exception)); }
        public static void LogException(Exception exception, Object context) { LogException(exception); }
        static string FirstFrame(Exception e)
        {
            string st = e.StackTrace;
            if (string.IsNullOrEmpty(st)) return "";
            string first = st.Split('\n')[0].Trim();
            return "(" + first + ")";
        }

        public static void Assert(bool condition) { if (!condition) Write("assertion: ", "Assertion failed"); }
        public static void Assert(bool condition, object message) { if (!condition) Write("assertion: ", Text(message)); }
        public static void Assert(bool condition, string message) { if (!condition) Write("assertion: ", message); }
        public static void Assert(bool condition, object message, Object context) { if (!condition) Write("assertion: ", Text(message)); }
    }
}
