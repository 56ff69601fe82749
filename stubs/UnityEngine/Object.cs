// Stand-in for Unity: UnityEngine.Object, the base of every engine object, with Unity's "fake null"
// (a destroyed object compares equal to null), Destroy, Instantiate and the Find functions.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Object
    {
        private string _name = "";
        internal bool destroyed;

        public string name
        {
            get => this is Component c && !ReferenceEquals(c.gameObject, null) ? c.gameObject.name : _name;
            set
            {
                if (this is Component c && !ReferenceEquals(c.gameObject, null)) c.gameObject.name = value;
                else _name = value ?? "";
            }
        }

        private static bool IsNull(Object o) => ReferenceEquals(o, null) || o.destroyed;

        public static bool operator ==(Object x, Object y)
        {
            bool xNull = IsNull(x), yNull = IsNull(y);
            if (xNull || yNull) return xNull && yNull;
            return ReferenceEquals(x, y);
        }

        public static bool operator !=(Object x, Object y) => !(x == y);

        public static implicit operator bool(Object exists) => !IsNull(exists);

        public override bool Equals(object other) =>
            other == null ? IsNull(this) : other is Object o && this == o;

        public override int GetHashCode() => base.GetHashCode();

        public override string ToString() => IsNull(this) ? "null" : $"{name} ({GetType().FullName})";

        public static void Destroy(Object obj) => Destroy(obj, 0f);

        public static void Destroy(Object obj, float t)
        {
            if (IsNull(obj)) return;
            Engine.QueueDestroy(obj, t);
        }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            if (IsNull(go)) return;
            if (go.transform.parent != null)
            {
                Debug.LogWarning("DontDestroyOnLoad only works for root GameObjects or components on root GameObjects.");
                return;
            }
            Engine.MoveToDontDestroyOnLoad(go);
        }

        public static T Instantiate<T>(T original) where T : Object =>
            (T)Serializer.Instantiate(original, null, false);

        public static T Instantiate<T>(T original, Transform parent) where T : Object =>
            (T)Serializer.Instantiate(original, parent, false);

        public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object =>
            (T)Serializer.Instantiate(original, parent, worldPositionStays);

        /// <summary>
        /// Unlike Unity, where T must derive from Object, any class or interface fits here; the
        /// first match from Engine.FindLive is returned, or null when there is none.
        /// </summary>
        public static T FindObjectOfType<T>() where T : class
        {
            foreach (T found in Engine.FindLive<T>()) return found;
            return null;
        }

        public static T[] FindObjectsOfType<T>() where T : class => Engine.FindLive<T>().ToArray();
    }
}
