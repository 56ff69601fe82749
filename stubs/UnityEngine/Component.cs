// Stand-in for Unity: Component, Behaviour and MonoBehaviour (coroutines live in Coroutines.cs and Engine.cs).
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Component : Object
    {
        internal GameObject owner;
        // Lifecycle state kept by the Engine.
        internal bool awoken;
        internal bool onEnableCalled;
        internal bool started;

        public GameObject gameObject => owner;
        public Transform transform => owner?.transform;

        public T GetComponent<T>() => owner.GetComponent<T>();
        public T GetComponentInChildren<T>() => owner.GetComponentInChildren<T>();
        public T GetComponentInChildren<T>(bool includeInactive) => owner.GetComponentInChildren<T>(includeInactive);
        public T[] GetComponentsInChildren<T>() => owner.GetComponentsInChildren<T>();
        public T[] GetComponentsInChildren<T>(bool includeInactive) => owner.GetComponentsInChildren<T>(includeInactive);

        public void SendMessage(string methodName) => owner.SendMessage(methodName);
        public void SendMessage(string methodName, object value) => owner.SendMessage(methodName, value);
    }

    public class Behaviour : Component
    {
        private bool _enabled = true;

        public bool enabled
        {
            get => _enabled;
            set
            {
                if (_enabled == value) return;
                _enabled = value;
                Engine.OnEnabledChanged(this);
            }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        /// <summary>
        /// Only the IEnumerator overload is here, while Unity can also start a coroutine by method
        /// name and gives MonoBehaviour a public StopAllCoroutines.
        /// </summary>
        public Coroutine StartCoroutine(IEnumerator routine) => Engine.StartCoroutine(this, routine);

        public void StopCoroutine(IEnumerator routine) => Engine.StopCoroutine(this, routine);

        public void StopCoroutine(Coroutine routine) => Engine.StopCoroutine(this, routine);
    }
}
