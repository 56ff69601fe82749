// Stand-in for Unity: what Unity's serialization gives the scripts. Instantiate clones a whole object
// tree with its serialized field values (references inside the tree re-pointed to the copy), and
// serialized references that nothing set are filled with blank placeholders, as a scene would hold
// them (the README gives the rule).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    internal static class Serializer
    {
        private static readonly Assembly engineAssembly = typeof(Object).Assembly;
        private static readonly object Skip = new object();   // a value that is not copied

        internal static bool IsOwnType(Type t) => t.Assembly != engineAssembly;

        // Instance fields below the core classes (Object, Component, Behaviour, MonoBehaviour,
        // ScriptableObject), base class first.
        internal static List<FieldInfo> FieldsOf(Type type)
        {
            var chain = new List<Type>();
            for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component)
                 && t != typeof(ScriptableObject) && t != typeof(Object) && t != typeof(object); t = t.BaseType)
                chain.Add(t);
            chain.Reverse();
            return chain.SelectMany(t => t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)).ToList();
        }

        // Unity's rule: public or [SerializeField], not static, readonly, const or [NonSerialized].
        internal static bool IsSerialized(FieldInfo f) =>
            !f.IsStatic && !f.IsInitOnly && !f.IsLiteral && !f.IsDefined(typeof(NonSerializedAttribute), false) &&
            (f.IsPublic || f.IsDefined(typeof(SerializeField), true));

        // ---------- Instantiate ----------

        internal static Object Instantiate(Object original, Transform parent, bool worldPositionStays)
        {
            if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
            if (original is ScriptableObject so)
            {
                ScriptableObject copy = ScriptableObject.CreateInstance(so.GetType());
                CopyFields(so, copy, new Dictionary<Object, Object>(), false);
                copy.name = so.name + "(Clone)";
                return copy;
            }
            GameObject source = original as GameObject ?? (original as Component)?.gameObject;
            // Unlike Unity, which can clone any Object such as a Material or Sprite, only
            // GameObjects, components and ScriptableObjects are cloned here; any other kind
            // throws.
            if (source == null) throw new ArgumentException($"Instantiate of {original.GetType().Name} is not supported.");

            bool intoTemplate = parent != null && parent.owner.scene == null;
            if (intoTemplate) Engine.templateDepth++;
            Engine.deferDepth++;
            var map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            GameObject clone;
            try
            {
                clone = CloneTree(source, map);
                foreach (var pair in map.ToArray())
                    if (pair.Key is Component from && pair.Key is not Transform)
                        CopyFields(from, pair.Value, map, !IsOwnType(from.GetType()));
                clone.name = source.name + "(Clone)";
                Transform t = clone.transform;
                if (parent == null || worldPositionStays)
                {
                    t.position = source.transform.position;
                    t.rotation = source.transform.rotation;
                    if (parent != null) t.SetParent(parent, true);
                }
                else
                {
                    t.SetParent(parent, false);
                }
            }
            finally
            {
                Engine.deferDepth--;
                if (intoTemplate) Engine.templateDepth--;
            }
            if (Engine.deferDepth == 0) Engine.ActivateTree(clone);
            return original is GameObject ? clone : map[original];
        }

        private static GameObject CloneTree(GameObject source, Dictionary<Object, Object> map)
        {
            var go = new GameObject(source.name) { isClone = true, tag = source.tag, layer = source.layer };
            map[source] = go;
            if (source.transform is RectTransform sourceRect)
                ((RectTransform)Engine.AddComponent(go, typeof(RectTransform), false)).CopyRectFrom(sourceRect);
            go.transform.CopyPoseFrom(source.transform);
            map[source.transform] = go.transform;
            foreach (Component c in source.components)
            {
                if (c is Transform || c.destroyed) continue;
                Component copy = Engine.AddComponent(go, c.GetType(), false);
                if (c is Behaviour b) ((Behaviour)copy).enabled = b.enabled;
                map[c] = copy;
            }
            go.SetActive(source.activeSelf);
            foreach (Transform child in source.transform.children)
            {
                GameObject childCopy = CloneTree(child.owner, map);
                childCopy.transform.parentTransform = go.transform;
                go.transform.children.Add(childCopy.transform);
            }
            return go;
        }

        // Own types copy their serialized fields; engine types (Image, Animator...) copy all their state.
        private static void CopyFields(object from, object to, Dictionary<Object, Object> map, bool allFields)
        {
            foreach (FieldInfo f in FieldsOf(from.GetType()))
            {
                if (f.IsStatic || f.IsLiteral) continue;
                bool engineField = !IsOwnType(f.DeclaringType);
                if (!(allFields || engineField) && !(IsSerialized(f) && IsSerializableType(f.FieldType))) continue;
                object value = CopyValue(f.GetValue(from), map, 0);
                if (value != Skip) f.SetValue(to, value);
            }
        }

        // What Unity would serialize in a field of an own type.
        private static bool IsSerializableType(Type t)
        {
            if (t.IsArray) return IsSerializableType(t.GetElementType());
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return IsSerializableType(t.GetGenericArguments()[0]);
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
            if (t.IsInterface || t == typeof(object) || typeof(Delegate).IsAssignableFrom(t) || t.IsGenericType) return false;
            return t.IsDefined(typeof(SerializableAttribute), false) || t.Assembly == engineAssembly;
        }

        private static object CopyValue(object value, Dictionary<Object, Object> map, int depth)
        {
            if (value == null) return null;
            if (value is Object uo) return map.TryGetValue(uo, out Object mapped) ? mapped : uo;
            Type t = value.GetType();
            if (t.IsPrimitive || t.IsEnum || value is string || value is decimal) return value;
            if (value is Delegate || depth > 12) return Skip;
            // A fresh empty event is made, so its serialized listeners are lost as well, unlike
            // Unity, which copies those and leaves out only listeners added at runtime.
            if (IsUnityEvent(t)) return Activator.CreateInstance(t, true); // runtime listeners are not copied
            if (value is Array array)
            {
                Array copy = Array.CreateInstance(t.GetElementType(), array.Length);
                for (int i = 0; i < array.Length; i++)
                {
                    object v = CopyValue(array.GetValue(i), map, depth + 1);
                    if (v != Skip) copy.SetValue(v, i);
                }
                return copy;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                var list = (IList)Activator.CreateInstance(t);
                foreach (object item in (IList)value)
                {
                    object v = CopyValue(item, map, depth + 1);
                    list.Add(v == Skip ? null : v);
                }
                return list;
            }
            if (value is IDictionary dict)
            {
                var copy = (IDictionary)Activator.CreateInstance(t, true);
                foreach (DictionaryEntry e in dict)
                {
                    object v = CopyValue(e.Value, map, depth + 1);
                    copy[CopyValue(e.Key, map, depth + 1)] = v == Skip ? null : v;
                }
                return copy;
            }
            if (t.IsValueType && t.Assembly == engineAssembly) return value;
            if (t.IsDefined(typeof(SerializableAttribute), false) || t.IsValueType)
            {
                object copy = t.IsValueType || t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes) == null
                    ? RuntimeHelpers.GetUninitializedObject(t)
                    : Activator.CreateInstance(t, true);
                for (Type bt = t; bt != null && bt != typeof(object) && bt != typeof(ValueType); bt = bt.BaseType)
                    foreach (FieldInfo f in bt.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        if (!t.IsValueType && !(IsSerialized(f) && IsSerializableType(f.FieldType))) continue;
                        object v = CopyValue(f.GetValue(value), map, depth + 1);
                        if (v != Skip) f.SetValue(copy, v);
                    }
                return copy;
            }
            return Skip;
        }

        private static bool IsUnityEvent(Type t)
        {
            for (; t != null; t = t.BaseType)
                if (t.FullName == "UnityEngine.Events.UnityEventBase") return true;
            return false;
        }

        // ---------- the fill of unset serialized references ----------

        internal static Func<IEnumerable<Component>> SceneContext(SceneData scene) =>
            () => Engine.ObjectsIn(scene).SelectMany(g => g.components).ToArray();

        internal static Func<IEnumerable<Component>> TreeContext(GameObject root) =>
            () => root.GetComponentsInChildren<Component>(true);

        private static int templateNesting;

        /// <summary>
        /// Unlike Unity, which leaves an unassigned serialized Object field null, each such field
        /// gets a placeholder; components made on the way join the work queue, so their own fields
        /// are filled in the same pass.
        /// </summary>
        internal static void FillUnsetReferences(List<GameObject> objects, Func<IEnumerable<Component>> context,
            HashSet<(Component, string)> explicitNulls = null)
        {
            // Engine components get only their blank art; the game's own get every reference.
            var work = new Queue<Component>(objects.SelectMany(g => g.components));
            while (work.Count > 0)
            {
                Component c = work.Dequeue();
                if (c.destroyed) continue;
                var serialized = FieldsOf(c.GetType()).Where(IsSerialized).ToList();
                var held = new HashSet<object>(ReferenceEqualityComparer.Instance);
                foreach (FieldInfo f in serialized)
                    if (f.GetValue(c) is Object o) held.Add(o);
                foreach (FieldInfo f in serialized)
                {
                    // Only fields holding a true null are filled: a destroyed object still counts
                    // as set, since ReferenceEquals ignores fake null.
                    if (!typeof(Object).IsAssignableFrom(f.FieldType) || !ReferenceEquals(f.GetValue(c), null)) continue;
                    if (!IsOwnType(c.GetType()) && f.FieldType != typeof(Sprite)) continue;
                    // Pairs listed in explicitNulls keep their null.
                    if (explicitNulls != null && explicitNulls.Contains((c, f.Name))) continue;
                    Object value = Placeholder(c, f, context, work, held);
                    if (value is null) continue;
                    f.SetValue(c, value);
                    held.Add(value);
                }
            }
        }

        private static Object Placeholder(Component c, FieldInfo f, Func<IEnumerable<Component>> context, Queue<Component> work, HashSet<object> held)
        {
            Type type = f.FieldType;
            // ScriptableObject fields stay null; a name ending in Prefab gets a template in no
            // scene; Sprite, GameObject and Transform fields get blank ones, the last two as new
            // children named after the field.
            if (typeof(ScriptableObject).IsAssignableFrom(type)) return null;
            if (f.Name.EndsWith("Prefab", StringComparison.Ordinal)) return Template(type, f.Name);
            if (typeof(Sprite).IsAssignableFrom(type)) return new Sprite { name = f.Name };
            if (type == typeof(GameObject)) return NewChild(c.transform, f.Name, false).gameObject;
            if (typeof(Transform).IsAssignableFrom(type)) return NewChild(c.transform, f.Name, type == typeof(RectTransform)).transform;
            if (!typeof(Component).IsAssignableFrom(type)) return null;
            // An own component type first takes one from the context that this component does not
            // hold yet, so two fields of one type get different ones; when none is left, a new
            // child holding it is made, or null for an abstract type.
            if (IsOwnType(type))
            {
                // The same type, so a ZooPanel field doesn't take a SettingsPanel; any kind for an abstract type.
                Component existing = context().FirstOrDefault(x => !x.destroyed && x != c && !held.Contains(x) &&
                    (x.GetType() == type || type.IsAbstract && type.IsInstanceOfType(x)));
                if (existing != null) return existing;
                if (type.IsAbstract) return null;
            }
            Type concrete = Engine.ConcreteType(type);
            if (concrete.IsAbstract) return null;
            Transform child = NewChild(c.transform, f.Name, false);
            Component made = Engine.AddComponent(child.gameObject, concrete, true);
            foreach (Component added in child.gameObject.components)
                work.Enqueue(added);
            return made;
        }

        // A new child object under `parent`; under UI (a RectTransform) it is UI too.
        private static Transform NewChild(Transform parent, string name, bool rect)
        {
            var go = new GameObject(name);
            if (rect || parent is RectTransform) Engine.AddComponent(go, typeof(RectTransform), false);
            go.transform.SetParent(parent, false);
            return go.transform;
        }

        // A template in no scene for a field named ...Prefab, filled the same way within itself.
        private static Object Template(Type type, string name)
        {
            // Templates made while filling templates nest at most nine deep; past that the field
            // stays null.
            if (templateNesting > 8) return null;
            templateNesting++;
            Engine.templateDepth++;
            try
            {
                var go = new GameObject(name);
                Object result = go;
                if (type == typeof(RectTransform)) result = Engine.AddComponent(go, typeof(RectTransform), false);
                else if (typeof(Transform).IsAssignableFrom(type)) result = go.transform;
                else if (typeof(Component).IsAssignableFrom(type))
                {
                    Type concrete = Engine.ConcreteType(type);
                    if (concrete.IsAbstract) return null;
                    result = Engine.AddComponent(go, concrete, true);
                }
                else if (type != typeof(GameObject)) return null;
                FillUnsetReferences(new List<GameObject> { go }, TreeContext(go));
                return result;
            }
            finally
            {
                Engine.templateDepth--;
                templateNesting--;
            }
        }
    }
}
