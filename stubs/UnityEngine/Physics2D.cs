// Stand-in for Unity's 2D physics, as far as the game uses it: axis-aligned box colliders, box
// overlap queries, bodies moved by velocity, force and gravity each fixed step, and
// OnCollisionEnter2D when two solid colliders first touch. There is no collision response.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// An axis-aligned box around the object's position (rotation ignored). A plain Collider2D is a
    /// unit box; BoxCollider2D has a size.
    /// </summary>
    public class Collider2D : Behaviour
    {
        [SerializeField] private bool m_IsTrigger;

        public bool isTrigger { get => m_IsTrigger; set => m_IsTrigger = value; }

        internal virtual Vector2 LocalSize => Vector2.one;

        /// <summary>World box: size scaled by the transform's lossyScale, around its position; z size 0.</summary>
        public Bounds bounds
        {
            get
            {
                Vector3 scale = transform.lossyScale;
                Vector2 size = LocalSize;
                return new Bounds(transform.position, new Vector3(Math.Abs(size.x * scale.x), Math.Abs(size.y * scale.y), 0f));
            }
        }

        /// <summary>The Rigidbody2D on this object or the nearest ancestor, or null.</summary>
        public Rigidbody2D attachedRigidbody
        {
            get
            {
                for (Transform t = transform; t != null; t = t.parent)
                {
                    Rigidbody2D body = t.GetComponent<Rigidbody2D>();
                    if (body != null) return body;
                }
                return null;
            }
        }
    }

    public class BoxCollider2D : Collider2D
    {
        [SerializeField] private Vector2 m_Size = Vector2.one;

        public Vector2 size { get => m_Size; set => m_Size = value; }

        internal override Vector2 LocalSize => size;
    }

    public enum RigidbodyType2D
    {
        Dynamic = 0,
        Kinematic = 1,
        Static = 2,
    }

    [Flags]
    public enum RigidbodyConstraints2D
    {
        None = 0,
        FreezePositionX = 1,
        FreezePositionY = 2,
        FreezePosition = 3,
        FreezeRotation = 4,
        FreezeAll = 7,
    }

    /// <summary>
    /// Dynamic bodies move by velocity, force and gravity each fixed step; kinematic ones by velocity
    /// only; static ones stay. angularVelocity is kept but not integrated.
    /// </summary>
    public class Rigidbody2D : Component
    {
        [SerializeField] private RigidbodyType2D m_BodyType = RigidbodyType2D.Dynamic;
        [SerializeField] private float m_Mass = 1f;
        [SerializeField] private float m_GravityScale = 1f;
        [SerializeField] private RigidbodyConstraints2D m_Constraints;
        private Vector2 _force;

        // Every body made, so that a step finds out cheaply whether any is live.
        internal static readonly List<Rigidbody2D> Made = new List<Rigidbody2D>();

        public Rigidbody2D() => Made.Add(this);

        public Vector2 velocity { get; set; }
        public float angularVelocity { get; set; }
        public float gravityScale { get => m_GravityScale; set => m_GravityScale = value; }
        public float mass { get => m_Mass; set => m_Mass = value; }
        public RigidbodyConstraints2D constraints { get => m_Constraints; set => m_Constraints = value; }

        public RigidbodyType2D bodyType
        {
            get => m_BodyType;
            set
            {
                m_BodyType = value;
                if (value == RigidbodyType2D.Static)
                {
                    velocity = Vector2.zero;
                    angularVelocity = 0f;
                    _force = Vector2.zero;
                }
            }
        }

        public bool isKinematic
        {
            get => m_BodyType == RigidbodyType2D.Kinematic;
            set => bodyType = value ? RigidbodyType2D.Kinematic : RigidbodyType2D.Dynamic;
        }

        /// <summary>Rotation about z in degrees; it is the transform's rotation.</summary>
        public float rotation
        {
            get => transform.rotation.eulerAngles.z;
            set => transform.rotation = Quaternion.Euler(0f, 0f, value);
        }

        /// <summary>Applied over the next fixed step.</summary>
        public void AddForce(Vector2 force)
        {
            if (m_BodyType != RigidbodyType2D.Dynamic) return;
            _force += force;
        }

        internal void Step(float dt, Vector2 gravity)
        {
            if (m_BodyType == RigidbodyType2D.Dynamic)
            {
                velocity += (gravity * gravityScale + _force / mass) * dt;
            }
            _force = Vector2.zero;
            if (m_BodyType == RigidbodyType2D.Static) return;

            Vector2 v = velocity;
            if ((constraints & RigidbodyConstraints2D.FreezePositionX) != 0) v.x = 0f;
            if ((constraints & RigidbodyConstraints2D.FreezePositionY) != 0) v.y = 0f;
            velocity = v;
            if (v != Vector2.zero) transform.position += (Vector3)(v * dt);
        }
    }

    /// <summary>A contact as seen from one of the two objects: `collider` is the other one.</summary>
    public class Collision2D
    {
        public Collision2D(Collider2D collider)
        {
            this.collider = collider;
        }

        /// <summary>The other object's collider.</summary>
        public Collider2D collider { get; }
        public GameObject gameObject => collider.gameObject;
    }

    public struct RaycastHit2D
    {
        public Collider2D collider { get; internal set; }

        public static implicit operator bool(RaycastHit2D hit) => hit.collider != null;
    }

    public static class Physics2D
    {
        private static readonly Vector2 DefaultGravity = new Vector2(0f, -9.81f);
        private static readonly bool[,] IgnoredLayers = new bool[32, 32];
        private static readonly HashSet<(Collider2D, Collider2D)> Touching = new HashSet<(Collider2D, Collider2D)>();

        public static Vector2 gravity { get; set; } = DefaultGravity;

        public static void IgnoreLayerCollision(int layer1, int layer2, bool ignore = true)
        {
            IgnoredLayers[layer1, layer2] = ignore;
            IgnoredLayers[layer2, layer1] = ignore;
        }

        /// <summary>
        /// The enabled colliders (triggers included) on active objects whose layer is in layerMask and
        /// whose bounds overlap the box of full `size` centred at origin. Only the forms the game uses:
        /// no rotation and no sweep (direction zero or distance zero).
        /// </summary>
        public static RaycastHit2D[] BoxCastAll(Vector2 origin, Vector2 size, float angle, Vector2 direction,
            float distance, int layerMask)
        {
            if (angle != 0f) throw new NotSupportedException("Physics2D.BoxCastAll: only angle 0 is supported.");
            if (direction != Vector2.zero && distance != 0f)
                throw new NotSupportedException("Physics2D.BoxCastAll: only a cast that does not move is supported.");

            Vector2 half = size / 2f;
            var hits = new List<RaycastHit2D>();
            foreach (Collider2D collider in Object.FindObjectsOfType<Collider2D>())
            {
                if (!collider.enabled || (layerMask & (1 << collider.gameObject.layer)) == 0) continue;
                Bounds b = collider.bounds;
                if (Overlap(origin - half, origin + half, b.min, b.max))
                {
                    hits.Add(new RaycastHit2D { collider = collider });
                }
            }
            return hits.ToArray();
        }

        /// <summary>One fixed step: moves bodies, then sends OnCollisionEnter2D for contacts that begin.</summary>
        internal static void Simulate(float dt)
        {
            // Without a live body nothing moves and no two colliders can touch (CanCollide), so the
            // scans of the world are skipped.
            Rigidbody2D.Made.RemoveAll(b => b.destroyed);
            if (!Rigidbody2D.Made.Exists(b => b.owner != null && b.owner.scene != null && b.gameObject.activeInHierarchy))
            {
                Touching.Clear();
                return;
            }
            foreach (Rigidbody2D body in Object.FindObjectsOfType<Rigidbody2D>())
            {
                body.Step(dt, gravity);
            }

            var solid = new List<Collider2D>();
            foreach (Collider2D collider in Object.FindObjectsOfType<Collider2D>())
            {
                if (collider.enabled && !collider.isTrigger) solid.Add(collider);
            }

            var nowTouching = new HashSet<(Collider2D, Collider2D)>();
            var began = new List<(Collider2D, Collider2D)>();
            for (int i = 0; i < solid.Count; i++)
            {
                for (int j = i + 1; j < solid.Count; j++)
                {
                    if (!CanCollide(solid[i], solid[j])) continue;
                    Bounds a = solid[i].bounds, b = solid[j].bounds;
                    if (!Overlap(a.min, a.max, b.min, b.max)) continue;
                    var pair = (solid[i], solid[j]);
                    nowTouching.Add(pair);
                    if (!Touching.Contains(pair) && !Touching.Contains((solid[j], solid[i]))) began.Add(pair);
                }
            }
            Touching.Clear();
            Touching.UnionWith(nowTouching);

            foreach ((Collider2D a, Collider2D b) in began)
            {
                if (a != null && b != null)
                    a.gameObject.SendMessage("OnCollisionEnter2D", new Collision2D(b), SendMessageOptions.DontRequireReceiver);
                if (a != null && b != null)
                    b.gameObject.SendMessage("OnCollisionEnter2D", new Collision2D(a), SendMessageOptions.DontRequireReceiver);
            }
        }

        internal static void Reset()
        {
            Rigidbody2D.Made.Clear();
            Array.Clear(IgnoredLayers);
            Touching.Clear();
            gravity = DefaultGravity;
        }

        /// <summary>Two colliders can touch when at least one moves as a dynamic body, they are not on
        /// the same body, and their layers do not ignore each other.</summary>
        private static bool CanCollide(Collider2D a, Collider2D b)
        {
            Rigidbody2D bodyA = a.attachedRigidbody, bodyB = b.attachedRigidbody;
            bool dynamicA = bodyA != null && bodyA.bodyType == RigidbodyType2D.Dynamic;
            bool dynamicB = bodyB != null && bodyB.bodyType == RigidbodyType2D.Dynamic;
            if (!dynamicA && !dynamicB) return false;
            if (bodyA != null && bodyA == bodyB) return false;
            return !IgnoredLayers[a.gameObject.layer, b.gameObject.layer];
        }

        /// <summary>Whether two boxes overlap in x and y (touching edges do not count).</summary>
        private static bool Overlap(Vector2 minA, Vector2 maxA, Vector2 minB, Vector2 maxB) =>
            minA.x < maxB.x && maxA.x > minB.x && minA.y < maxB.y && maxA.y > minB.y;
    }
}
