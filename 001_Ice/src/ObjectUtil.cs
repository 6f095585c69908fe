using System;
using UnityEngine;

namespace Ice
{
    public static class ObjectUtil
    {
        /// <summary>
        /// Destroys at once each direct child that matches; works in the editor as well.
        /// </summary>
        public static void DestroyChildrenImmediate(GameObject parent, Func<GameObject, bool> match)
        {
            // Collected first, since destroying shifts the child indexes.
            var children = new GameObject[parent.transform.childCount];
            for (int i = 0; i < children.Length; i++)
            {
                children[i] = parent.transform.GetChild(i).gameObject;
            }

            foreach (var child in children)
            {
                if (match(child))
                {
                    UnityEngine.Object.DestroyImmediate(child);
                }
            }
        }
    }
}
