using UnityEngine;

namespace Ice.Extensions
{
    public static class GameObjectExtensions
    {
        /// <summary>
        /// Appends the suffix to the name of every object below this one, at any depth.
        /// </summary>
        public static void AppendNameToChildren(this GameObject gameObject, string suffix)
        {
            foreach (var child in gameObject.GetComponentsInChildren<Transform>(true))
            {
                if (child != gameObject.transform)
                {
                    child.name += suffix;
                }
            }
        }
    }
}
