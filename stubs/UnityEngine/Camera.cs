// Stand-in for Unity: an orthographic camera that maps screen pixels to world units and back.
namespace UnityEngine
{
    /// <summary>
    /// Projection is orthographic, axis-aligned (rotation ignored) and covers the whole screen: the
    /// screen's centre is the camera's position, its height is 2 * orthographicSize world units.
    /// </summary>
    public class Camera : Behaviour
    {
        [SerializeField] private float m_OrthographicSize = 5f;

        public float orthographicSize { get => m_OrthographicSize; set => m_OrthographicSize = value; }

        /// <summary>Width / height of the screen.</summary>
        public float aspect => (float)Screen.width / Screen.height;

        /// <summary>The first enabled camera on an active object tagged "MainCamera", or null.</summary>
        public static Camera main
        {
            get
            {
                foreach (Camera camera in Object.FindObjectsOfType<Camera>())
                {
                    if (camera.enabled && camera.gameObject.tag == "MainCamera") return camera;
                }
                return null;
            }
        }

        /// <summary>Pixels (z = distance in front of the camera) to a world point.</summary>
        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            Vector3 eye = transform.position;
            float halfHeight = orthographicSize;
            float halfWidth = orthographicSize * aspect;
            return new Vector3(
                eye.x + (position.x / Screen.width * 2f - 1f) * halfWidth,
                eye.y + (position.y / Screen.height * 2f - 1f) * halfHeight,
                eye.z + position.z);
        }

        /// <summary>A world point to pixels; z is the distance in front of the camera.</summary>
        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 viewport = WorldToViewportPoint(position);
            return new Vector3(viewport.x * Screen.width, viewport.y * Screen.height, viewport.z);
        }

        /// <summary>A world point to [0,1] screen fractions; z is the distance in front of the camera.</summary>
        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            Vector3 eye = transform.position;
            float halfHeight = orthographicSize;
            float halfWidth = orthographicSize * aspect;
            return new Vector3(
                ((position.x - eye.x) / halfWidth + 1f) / 2f,
                ((position.y - eye.y) / halfHeight + 1f) / 2f,
                position.z - eye.z);
        }
    }
}
