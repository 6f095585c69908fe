// Stand-in for UnityEngine.QualitySettings: the quality level as an index into the six default level names (starting at the top one, Ultra).
namespace UnityEngine
{
    public static class QualitySettings
    {
        public static readonly string[] names = { "Very Low", "Low", "Medium", "High", "Very High", "Ultra" };
        private const int DefaultLevel = 5; // "Ultra", the standalone default of a new project
        private static int level = DefaultLevel;

        internal static void ResetLevel() { level = DefaultLevel; }

        public static int GetQualityLevel() { return level; }

        public static void SetQualityLevel(int index)
        {
            level = Mathf.Clamp(index, 0, names.Length - 1);
        }

        public static void IncreaseLevel()
        {
            if (level < names.Length - 1) level++;
        }

        public static void DecreaseLevel()
        {
            if (level > 0) level--;
        }
    }
}
