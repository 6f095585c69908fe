// Stand-in for UnityEngine.QualitySettings: the quality level as an index into the default six level names.
namespace UnityEngine
{
    public static class QualitySettings
    {
        public static readonly string[] names = { "Very Low", "Low", "Medium", "High", "Very High", "Ultra" };
        private static int level = 3;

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
