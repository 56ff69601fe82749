// Stand-in for Unity: screen points to a RectTransform's local plane, plain maths on its stored pose.
namespace UnityEngine
{
    public static class RectTransformUtility
    {
        /// <summary>
        /// The point under screenPoint in rect's local coordinates (x, y). With no camera the screen
        /// pixel is the world point (an overlay canvas); with a camera it is the camera's orthographic
        /// world point. Rotation and scale of the rect are undone. Always true.
        /// </summary>
        public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam,
            out Vector2 localPoint)
        {
            Vector3 world = cam == null ? (Vector3)screenPoint : cam.ScreenToWorldPoint(screenPoint);
            Vector3 local = Quaternion.Inverse(rect.rotation) * (world - rect.position);
            Vector3 scale = rect.lossyScale;
            localPoint = new Vector2(scale.x == 0f ? 0f : local.x / scale.x, scale.y == 0f ? 0f : local.y / scale.y);
            return true;
        }
    }
}
