// Stand-in for UnityEngine.SystemInfo: facts about the machine (fixed values).
using System;

namespace UnityEngine
{
    public class SystemInfo
    {
        public static string deviceUniqueIdentifier { get { return "0123456789abcdef0123456789abcdef"; } }
        public static string deviceName { get { return Environment.MachineName; } }
        public static string deviceModel { get { return "PC"; } }
        public static string operatingSystem { get { return Environment.OSVersion.ToString(); } }
        public static int systemMemorySize { get { return 16384; } }
        public static int graphicsMemorySize { get { return 4096; } }
        public static string graphicsDeviceName { get { return "Null Device"; } }
        public static int processorCount { get { return Environment.ProcessorCount; } }
        public static string processorType { get { return "CPU"; } }
        public static bool supportsShadows { get { return true; } }
        public static int maxTextureSize { get { return 16384; } }
    }
}
