using System.Collections.Generic;

namespace Ice.Extensions
{
    public static class EnumerableExtensions
    {
        /// <summary>
        /// Returns the items in a new random order (Fisher-Yates); the source is left as it is.
        /// </summary>
        public static List<T> Shuffled<T>(this IEnumerable<T> source)
        {
            var list = new List<T>(source);
            for (int i = list.Count - 1; i > 0; i--)
            {
                int j = UnityEngine.Random.Range(0, i + 1);
                var tmp = list[i];
                list[i] = list[j];
                list[j] = tmp;
            }
            return list;
        }
    }
}
