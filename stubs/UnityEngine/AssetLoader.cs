// Stand-in for Unity: reads the JSON assets (ScriptableObjects and prefabs) that stand for Unity's
// serialized assets. Each path is loaded once; an asset is cached before its fields are read, so
// references between assets may form cycles. Prefabs are templates in no scene.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json;

namespace UnityEngine
{
    internal static class AssetLoader
    {
        private static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>();
        private static readonly Dictionary<(Type, string), Object> placeholders = new Dictionary<(Type, string), Object>();
        private static readonly Dictionary<string, Type> types = new Dictionary<string, Type>();

        private sealed class PrefabContext
        {
            public GameObject root;
            public readonly HashSet<(Component, string)> explicitNulls = new HashSet<(Component, string)>();
        }

        internal static void Reset()
        {
            cache.Clear();
            placeholders.Clear();
        }

        internal static Object Load(string path)
        {
            path = path.Replace('\\', '/').Trim('/');
            if (cache.TryGetValue(path, out Object cached)) return cached;
            string file = Path.Combine(Resources.Root, path + ".json");
            if (!File.Exists(file)) return LoadText(path);
            JsonElement json;
            using (JsonDocument doc = JsonDocument.Parse(File.ReadAllText(file)))
                json = doc.RootElement.Clone();
            try
            {
                if (json.TryGetProperty("prefab", out JsonElement prefab)) return LoadPrefab(path, prefab);
                if (json.TryGetProperty("type", out _)) return LoadScriptableObject(path, json);
                throw new InvalidDataException("neither \"type\" nor \"prefab\" is given");
            }
            catch (Exception e) when (e is not InvalidDataException || !e.Message.StartsWith("Asset "))
            {
                cache.Remove(path);
                throw new InvalidDataException($"Asset {path}: {e.Message}", e);
            }
        }

        internal static TextAsset LoadText(string path)
        {
            path = path.Replace('\\', '/').Trim('/');
            if (cache.TryGetValue("text:" + path, out Object cached)) return (TextAsset)cached;
            // Only a .txt file becomes a TextAsset in this stub. A .json file under Resources is
            // read by Load as an asset instead, whereas Unity also imports .json, .csv, .xml and
            // .bytes files as text assets.
            string file = Path.Combine(Resources.Root, path + ".txt");
            if (!File.Exists(file)) return null;
            var asset = new TextAsset { name = Path.GetFileName(path), text = File.ReadAllText(file) };
            cache["text:" + path] = asset;
            return asset;
        }

        private static Object LoadScriptableObject(string path, JsonElement json)
        {
            ScriptableObject so = ScriptableObject.CreateInstance(ResolveType(json.GetProperty("type").GetString()));
            so.name = path.Substring(path.LastIndexOf('/') + 1);
            cache[path] = so;
            if (json.TryGetProperty("fields", out JsonElement fields)) SetFields(so, fields, null);
            return so;
        }

        private static Object LoadPrefab(string path, JsonElement json)
        {
            var context = new PrefabContext();
            var pending = new List<(Component, JsonElement)>();
            Engine.templateDepth++;
            try
            {
                context.root = BuildObject(json, null, pending);
                cache[path] = context.root;
                foreach (var (component, fields) in pending) SetFields(component, fields, context);
                Serializer.FillUnsetReferences(
                    context.root.GetComponentsInChildren<Transform>(true).Select(t => t.gameObject).ToList(),
                    Serializer.TreeContext(context.root), context.explicitNulls);
            }
            finally { Engine.templateDepth--; }
            return context.root;
        }

        private static GameObject BuildObject(JsonElement json, Transform parent, List<(Component, JsonElement)> pending)
        {
            var go = new GameObject(json.TryGetProperty("name", out JsonElement n) ? n.GetString() : "GameObject");
            if (parent != null) go.transform.SetParent(parent, false);
            if (json.TryGetProperty("tag", out JsonElement tag)) go.tag = tag.GetString();
            if (json.TryGetProperty("layer", out JsonElement layer)) go.layer = layer.GetInt32();
            var autoAdded = new List<Component>();  // added by [RequireComponent]; a later entry takes them over
            if (json.TryGetProperty("components", out JsonElement components))
                foreach (JsonElement entry in components.EnumerateArray())
                {
                    Type type = ResolveType(entry.GetProperty("type").GetString());
                    Component c = autoAdded.FirstOrDefault(type.IsInstanceOfType);
                    if (c != null) autoAdded.Remove(c);
                    else
                    {
                        var before = go.components.ToList();
                        c = Engine.AddComponent(go, type, true);
                        autoAdded.AddRange(go.components.Where(x => x != c && !before.Contains(x)));
                    }
                    if (entry.TryGetProperty("fields", out JsonElement fields)) pending.Add((c, fields));
                }
            if (json.TryGetProperty("position", out JsonElement position))
                go.transform.localPosition = (Vector3)Convert(position, typeof(Vector3), null);
            if (json.TryGetProperty("scale", out JsonElement scale))
                go.transform.localScale = (Vector3)Convert(scale, typeof(Vector3), null);
            if (json.TryGetProperty("children", out JsonElement children))
                foreach (JsonElement child in children.EnumerateArray()) BuildObject(child, go.transform, pending);
            if (json.TryGetProperty("active", out JsonElement active) && !active.GetBoolean()) go.SetActive(false);
            return go;
        }

        internal static Type ResolveType(string name)
        {
            if (types.TryGetValue(name, out Type cached)) return cached;
            Type found = Type.GetType(name);
            foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
            {
                if (found != null) break;
                found = a.GetType(name);
            }
            if (found == null) throw new InvalidDataException($"unknown type {name}");
            return types[name] = found;
        }

        private static void SetFields(object target, JsonElement fields, PrefabContext context)
        {
            foreach (JsonProperty p in fields.EnumerateObject())
            {
                // A field name that the type lacks throws in this stub, while Unity drops
                // serialized data that matches no field without an error.
                MemberInfo member = FindMember(target.GetType(), p.Name)
                    ?? throw new InvalidDataException($"{target.GetType().FullName} has no field {p.Name}");
                Type type = member is FieldInfo f ? f.FieldType : ((PropertyInfo)member).PropertyType;
                object value = Convert(p.Value, type, context);
                if (value == null && context != null && target is Component c && typeof(Object).IsAssignableFrom(type))
                    context.explicitNulls.Add((c, p.Name));
                if (member is FieldInfo field) field.SetValue(target, value);
                else ((PropertyInfo)member).SetValue(target, value);
            }
        }

        /// <summary>
        /// Any instance field or writable property is matched here, public or not, whether or not
        /// it is marked SerializeField. Unity's serializer, unlike this stub, fills only serialized
        /// fields and never properties.
        /// </summary>
        internal static MemberInfo FindMember(Type type, string name)
        {
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            for (Type t = type; t != null; t = t.BaseType)
            {
                FieldInfo f = t.GetField(name, flags);
                if (f != null) return f;
                PropertyInfo p = t.GetProperty(name, flags);
                if (p != null && p.CanWrite) return p;
            }
            return null;
        }

        private static object Convert(JsonElement v, Type type, PrefabContext context)
        {
            if (v.ValueKind == JsonValueKind.Null) return type.IsValueType ? Activator.CreateInstance(type) : null;
            if (typeof(Object).IsAssignableFrom(type)) return ConvertReference(v, type, context);
            Type underlying = Nullable.GetUnderlyingType(type);
            if (underlying != null) return Convert(v, underlying, context);
            if (type == typeof(string)) return v.ValueKind == JsonValueKind.String ? v.GetString() : v.GetRawText();
            if (type == typeof(bool)) return v.GetBoolean();
            if (type.IsEnum)
                return v.ValueKind == JsonValueKind.String ? Enum.Parse(type, v.GetString()) : Enum.ToObject(type, v.GetInt64());
            if (type == typeof(float) || type == typeof(double) || type == typeof(decimal))
                return System.Convert.ChangeType(v.GetDouble(), type);
            if (type.IsPrimitive) return System.Convert.ChangeType(v.GetInt64(), type);
            if (type.IsArray)
            {
                JsonElement[] items = v.EnumerateArray().ToArray();
                Array array = Array.CreateInstance(type.GetElementType(), items.Length);
                for (int i = 0; i < items.Length; i++) array.SetValue(Convert(items[i], type.GetElementType(), context), i);
                return array;
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                var list = (IList)Activator.CreateInstance(type);
                foreach (JsonElement item in v.EnumerateArray()) list.Add(Convert(item, type.GetGenericArguments()[0], context));
                return list;
            }
            if (v.ValueKind == JsonValueKind.Array)
            {
                // Vector2 / Vector3 / Color ... as [x, y(, z(, w))]
                object[] numbers = v.EnumerateArray().Select(x => (object)x.GetSingle()).ToArray();
                ConstructorInfo ctor = type.GetConstructor(Enumerable.Repeat(typeof(float), numbers.Length).ToArray())
                    ?? throw new InvalidDataException($"{type.Name} can't be made from {numbers.Length} numbers");
                return ctor.Invoke(numbers);
            }
            if (v.ValueKind == JsonValueKind.Object)
            {
                object instance = type.IsValueType ? Activator.CreateInstance(type) : Activator.CreateInstance(type, true);
                SetFields(instance, v, context);
                return instance;
            }
            throw new InvalidDataException($"can't read {v.GetRawText()} as {type.Name}");
        }

        private static Object ConvertReference(JsonElement v, Type type, PrefabContext context)
        {
            // A reference given as a bare name yields an empty object of the concrete type, made
            // once per type and name and shared by every field that names it, with nothing loaded.
            // Unity has no such name lookup: its serialized references point to real assets.
            if (v.ValueKind == JsonValueKind.String)
            {
                if (type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type))
                    throw new InvalidDataException($"a {type.Name} can't be given by name (\"{v.GetString()}\"); use {{\"asset\": ...}} or {{\"ref\": ...}}");
                Type concrete = Engine.ConcreteType(type);
                var key = (concrete, v.GetString());
                if (!placeholders.TryGetValue(key, out Object blank))
                {
                    blank = (Object)Activator.CreateInstance(concrete, true);
                    blank.name = v.GetString();
                    placeholders[key] = blank;
                }
                return blank;
            }
            Object target;
            string what;
            if (v.TryGetProperty("asset", out JsonElement asset))
            {
                what = "asset " + asset.GetString();
                target = Load(asset.GetString()) ?? throw new InvalidDataException($"missing {what}");
            }
            else if (v.TryGetProperty("ref", out JsonElement reference))
            {
                what = "ref " + reference.GetString();
                if (context == null) throw new InvalidDataException($"{what} outside a prefab");
                string path = reference.GetString();
                target = path == "" ? context.root : context.root.transform.Find(path)?.gameObject;
                if (target == null) throw new InvalidDataException($"no object at {what}");
            }
            else throw new InvalidDataException($"can't read {v.GetRawText()} as {type.Name}");
            return Adapt(target, type) ?? throw new InvalidDataException($"{what} has no {type.Name}");
        }

        // The object that a reference of `type` to this asset means: itself, its GameObject's
        // component of that type, its Transform, or its GameObject.
        internal static Object Adapt(Object asset, Type type)
        {
            if (asset == null) return null;
            if (type.IsInstanceOfType(asset)) return asset;
            GameObject go = asset as GameObject ?? (asset as Component)?.gameObject;
            if (go == null) return null;
            if (type == typeof(GameObject)) return go;
            if (typeof(Component).IsAssignableFrom(type)) return go.GetComponent(type);
            return null;
        }
    }
}
