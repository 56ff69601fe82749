// Stand-in for Unity: art and rendering are blank placeholders that keep the values the game sets.
// Component state lives in [SerializeField] fields named as in Unity, so scene data and Instantiate carry it.
namespace UnityEngine
{
    /// <summary>A blank sprite. Its bounds default to one world unit square (100 px at 100 px per unit).</summary>
    public class Sprite : Object
    {
        public Bounds bounds { get; set; } = new Bounds(Vector3.zero, new Vector3(1f, 1f, 0f));
    }

    /// <summary>A blank animator controller asset.</summary>
    public class RuntimeAnimatorController : Object
    {
    }

    public class Renderer : Component
    {
        [SerializeField] private bool m_Enabled = true;
        [SerializeField] private int m_SortingOrder;

        public bool enabled { get => m_Enabled; set => m_Enabled = value; }
        public int sortingOrder { get => m_SortingOrder; set => m_SortingOrder = value; }
    }

    public class SpriteRenderer : Renderer
    {
        [SerializeField] private Sprite m_Sprite;
        [SerializeField] private Color m_Color = Color.white;

        public Sprite sprite { get => m_Sprite; set => m_Sprite = value; }
        public Color color { get => m_Color; set => m_Color = value; }
    }

    public class Canvas : Behaviour
    {
        [SerializeField] private Camera m_Camera;
        [SerializeField] private float m_ScaleFactor = 1f;
        [SerializeField] private int m_SortingOrder;

        public Camera worldCamera { get => m_Camera; set => m_Camera = value; }
        public float scaleFactor { get => m_ScaleFactor; set => m_ScaleFactor = value; }
        public int sortingOrder { get => m_SortingOrder; set => m_SortingOrder = value; }
    }

    public class Light : Behaviour
    {
    }

    /// <summary>Plays nothing.</summary>
    public class ParticleSystem : Component
    {
        public void Play() { }
        public void Stop() { }
    }
}
