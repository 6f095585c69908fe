using UnityEngine;

namespace Ice.Extensions
{
    public static class VectorExtensions
    {
        /// <summary>
        /// The yaw in degrees that turns Vector3.forward onto this direction, seen from above:
        /// forward is 0, right is 90, back is 180 or -180.
        /// </summary>
        public static float ForwardOffset(this Vector3 direction)
        {
            return Mathf.Atan2(direction.x, direction.z) * Mathf.Rad2Deg;
        }
    }
}
