namespace ProGrids
{
    public static class PGExtensions
    {
        /// <summary>
        /// Determines whether a transform array contains a specified target transform.
        /// </summary>
        /// <param name="t_arr">The transform array to be searched.</param>
        /// <param name="t">The target transform.</param>
        public static bool Contains(this UnityEngine.Transform[] t_arr, UnityEngine.Transform t)
        {
            // Uses Unity's overloaded == operator, so a destroyed Transform in the array matches a
            // null target. A null array throws.
            for (int i = 0; i < t_arr.Length; i++)
            {
                if (t_arr[i] == t)
                    return true;
            }

            return false;
        }

        public static float Sum(this UnityEngine.Vector3 v) { return v.x + v.y + v.z; }

        /// <summary>
        /// Determines whether a particular camera's view frustrum contains a given point in world space.
        /// </summary>
        /// <param name="cam">The camera whose frustrum will be tested.</param>
        /// <param name="point">The point to check inside cam's frustrum.</param>
        public static bool InFrustum(this UnityEngine.Camera cam, UnityEngine.Vector3 point)
        {
            // Inside means viewport x and y both in 0..1, edges included, with z >= 0 (in front of
            // the camera). The far clip plane is not checked.
            UnityEngine.Vector3 vpoint = cam.WorldToViewportPoint(point);
            return vpoint.x >= 0 && vpoint.x <= 1 && vpoint.y >= 0 && vpoint.y <= 1 && vpoint.z >= 0;
        }
    }
}
