// Stand-in for Unity: GameObject, a named holder of components with a Transform, active state, tag and layer.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// A GameObject keeps its components in one list with its Transform first, and registers itself
    /// with Engine when constructed. Active state walks up the parent Transforms, and each
    /// component lookup returns the first list entry of the asked type. Child searches go
    /// depth-first, self first, and SendMessage hands reflection lookup and the call to Engine.
    /// </summary>
    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal Transform transformComponent;
        internal SceneData scene;          // null: a template (prefab) that is in no scene
        internal bool isClone;             // made by Instantiate: its references are already set
        private bool _activeSelf = true;

        public GameObject() : this("New Game Object") { }

        public GameObject(string name)
        {
            this.name = name;
            transformComponent = new Transform { owner = this };
            components.Add(transformComponent);
            Engine.Register(this);
        }

        public Transform transform => transformComponent;
        public GameObject gameObject => this;
        public string tag { get; set; } = "Untagged";
        public int layer { get; set; }

        public bool activeSelf => _activeSelf;

        public bool activeInHierarchy
        {
            get
            {
                for (Transform t = transformComponent; t != null; t = t.parentTransform)
                    if (!t.owner._activeSelf) return false;
                return true;
            }
        }

        public void SetActive(bool value)
        {
            if (_activeSelf == value) return;
            bool wasActive = activeInHierarchy;
            _activeSelf = value;
            Engine.OnActiveChanged(this, wasActive);
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type componentType) => Engine.AddComponent(this, componentType, true);

        public T GetComponent<T>()
        {
            foreach (Component c in components)
                if (c is T t) return t;
            return default;
        }

        internal Component GetComponent(Type type)
        {
            foreach (Component c in components)
                if (type.IsInstanceOfType(c)) return c;
            return null;
        }

        public T GetComponentInChildren<T>() => GetComponentInChildren<T>(false);

        public T GetComponentInChildren<T>(bool includeInactive)
        {
            foreach (T found in InChildren<T>(includeInactive)) return found;
            return default;
        }

        public T[] GetComponentsInChildren<T>() => InChildren<T>(false).ToArray();

        public T[] GetComponentsInChildren<T>(bool includeInactive) => InChildren<T>(includeInactive).ToArray();

        // Self first, then depth-first in child order.
        private IEnumerable<T> InChildren<T>(bool includeInactive)
        {
            if (!includeInactive && !activeInHierarchy) yield break;
            foreach (Component c in components.ToArray())
                if (c is T t) yield return t;
            foreach (Transform child in transformComponent.children.ToArray())
                foreach (T t in child.owner.InChildren<T>(includeInactive))
                    yield return t;
        }

        /// <summary>
        /// An undefined tag gives null here, unlike Unity, which throws for a tag not defined in
        /// its tag manager.
        /// </summary>
        public static GameObject FindGameObjectWithTag(string tag)
        {
            foreach (GameObject go in Engine.LiveObjects())
                if (go.tag == tag && go.activeInHierarchy) return go;
            return null;
        }

        public void SendMessage(string methodName) => SendMessage(methodName, null, SendMessageOptions.RequireReceiver);

        public void SendMessage(string methodName, object value) => SendMessage(methodName, value, SendMessageOptions.RequireReceiver);

        internal void SendMessage(string methodName, object value, SendMessageOptions options)
        {
            bool received = false;
            foreach (Component c in components.ToArray())
            {
                if (c is not MonoBehaviour mb || c.destroyed) continue;
                MethodInfo method = Engine.FindMethod(mb.GetType(), methodName, value);
                if (method == null) continue;
                received = true;
                object[] args = method.GetParameters().Length == 0 ? null : new[] { value };
                Engine.Invoke(mb, method, args);
            }
            if (!received && options == SendMessageOptions.RequireReceiver)
                Debug.LogError($"SendMessage {methodName} has no receiver!");
        }
    }
}
