// Stand-in for Unity: the engine itself. It owns the world (live objects, scenes), calls the script
// messages by name in Unity's order, runs coroutines, and steps simulated time one frame at a time.
// The start (example/) and the tests drive it through the public members.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Engine
    {
        public static float FrameTime { get; set; } = 1f / 60f;
        public static bool QuitRequested { get; set; }

        private static readonly List<Exception> exceptions = new List<Exception>();
        public static IReadOnlyList<Exception> Exceptions => exceptions;

        // The world.
        private static readonly List<GameObject> liveObjects = new List<GameObject>();
        private static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        private static readonly List<Coroutine> coroutines = new List<Coroutine>();
        private static readonly List<(Object obj, double time)> destroyQueue = new List<(Object, double)>();
        private static readonly List<AsyncOperation> operations = new List<AsyncOperation>();
        private static double fixedAccumulator;

        // Scenes.
        private static readonly Dictionary<int, (string name, Action build)> registeredScenes = new Dictionary<int, (string, Action)>();
        internal static readonly List<SceneData> loadedScenes = new List<SceneData>();
        internal static SceneData activeScene;
        private static SceneData dontDestroyScene = new SceneData(-1, "DontDestroyOnLoad");
        private static int? pendingSingleLoad;

        // While a scene is built or a tree is cloned, messages wait (deferDepth > 0); objects made while
        // building go to buildingScene and are listed in `deferred`. While templateDepth > 0 objects are
        // made in no scene (prefab templates).
        private static SceneData buildingScene;
        private static List<GameObject> deferred;
        internal static int deferDepth;
        internal static int templateDepth;

        // ---------- public API of the start and the tests ----------

        public static void Reset()
        {
            foreach (GameObject go in liveObjects)
            {
                go.destroyed = true;
                foreach (Component c in go.components) c.destroyed = true;
            }
            liveObjects.Clear();
            behaviours.Clear();
            coroutines.Clear();
            destroyQueue.Clear();
            operations.Clear();
            fixedAccumulator = 0;
            registeredScenes.Clear();
            loadedScenes.Clear();
            activeScene = null;
            dontDestroyScene = new SceneData(-1, "DontDestroyOnLoad");
            pendingSingleLoad = null;
            buildingScene = null;
            deferred = null;
            deferDepth = 0;
            templateDepth = 0;
            exceptions.Clear();
            QuitRequested = false;
            Time.Reset();
            PlayerPrefs.Reset();
            AssetLoader.Reset();
            Physics2D.Reset();
            Input.Reset();
            Screen.Reset();
            Random.Reset();
        }

        public static void RegisterScene(int buildIndex, string name, Action build) =>
            registeredScenes[buildIndex] = (name, build);

        public static void Boot(params Assembly[] assemblies)
        {
            var hooks = new List<(MethodInfo method, RuntimeInitializeLoadType type)>();
            foreach (Assembly assembly in assemblies)
                foreach (Type type in LoadableTypes(assembly))
                    foreach (MethodInfo m in type.GetMethods(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        var attr = m.GetCustomAttribute<RuntimeInitializeOnLoadMethodAttribute>();
                        if (attr != null && m.GetParameters().Length == 0 && !m.ContainsGenericParameters)
                            hooks.Add((m, attr.loadType));
                    }

            // The first scene is the active one while the boot hooks run; what they make belongs to it.
            SceneData first = null;
            if (registeredScenes.TryGetValue(0, out var entry))
            {
                first = activeScene != null && activeScene.buildIndex < 0 ? activeScene : new SceneData(0, entry.name);
                first.buildIndex = 0;
                first.name = entry.name;
                first.isLoaded = true;
                if (!loadedScenes.Contains(first)) loadedScenes.Add(first);
                activeScene = first;
            }
            // Unity runs SubsystemRegistration, AfterAssembliesLoaded, BeforeSplashScreen and
            // BeforeSceneLoad hooks in that order. Here, every hook that is not AfterSceneLoad
            // runs in the order reflection found it, and all of them run before the first scene is
            // built.
            foreach (var hook in hooks.Where(h => h.type != RuntimeInitializeLoadType.AfterSceneLoad))
                Invoke(null, hook.method, null);
            if (first != null) LoadSceneNow(0, LoadSceneMode.Single, first);
            foreach (var hook in hooks.Where(h => h.type == RuntimeInitializeLoadType.AfterSceneLoad))
                Invoke(null, hook.method, null);
        }

        private static IEnumerable<Type> LoadableTypes(Assembly assembly)
        {
            try { return assembly.GetTypes(); }
            catch (ReflectionTypeLoadException e) { return e.Types.Where(t => t != null); }
        }

        public static void Step()
        {
            Time.frameCount++;
            // Unity measures each frame by a real clock, but here every frame lasts exactly
            // FrameTime. For example, with FrameTime 1/60 and timeScale 0.5, unscaled time grows
            // by 1/60 and scaled time by 1/120 each frame.
            Time.frameDelta = FrameTime * Time.timeScale;
            Time.unscaledTimeD += FrameTime;
            Time.timeD += Time.frameDelta;

            RunStarts();
            RunFixedSteps();
            foreach (MonoBehaviour mb in behaviours.ToArray())
                if (Has(updates, mb, "Update") && IsRunning(mb) && mb.started) Send(mb, "Update");
            foreach (AsyncOperation op in operations.ToArray())
            {
                if (!op.isDone) op.step(op);
                if (op.isDone) operations.Remove(op);
            }
            // This frame loop sends no LateUpdate, which Unity calls after the coroutines resume,
            // so nothing runs between the coroutines and the end-of-frame destroys.
            RunCoroutines();
            EndOfFrame();
        }

        public static void Run(int frames)
        {
            for (int i = 0; i < frames; i++) Step();
        }

        public static void RunSeconds(float seconds) => Run((int)Math.Ceiling(seconds / FrameTime - 1e-6));

        public static bool RunUntil(Func<bool> condition, float maxSeconds = 600)
        {
            double start = Time.unscaledTimeD;
            while (!condition())
            {
                if (Time.unscaledTimeD - start >= maxSeconds) return false;
                Step();
            }
            return true;
        }

        public static void SetField(object target, string field, object value)
        {
            if (!(AssetLoader.FindMember(target.GetType(), field) is FieldInfo f))
                throw new ArgumentException($"{target.GetType().FullName} has no field {field}");
            f.SetValue(target, value);
        }

        public static void SetFocus(bool hasFocus)
        {
            foreach (MonoBehaviour mb in behaviours.ToArray())
            {
                if (mb.destroyed || !mb.owner.activeInHierarchy) continue;
                MethodInfo m = FindMethod(mb.GetType(), "OnApplicationFocus", hasFocus);
                if (m != null) Invoke(mb, m, m.GetParameters().Length == 0 ? null : new object[] { hasFocus });
            }
        }

        // ---------- objects ----------

        internal static void Register(GameObject go)
        {
            if (templateDepth > 0) return; // a template: in no scene
            go.scene = buildingScene ?? activeScene ?? DefaultScene();
            liveObjects.Add(go);
            deferred?.Add(go);
        }

        private static SceneData DefaultScene()
        {
            activeScene = new SceneData(-1, "") { isLoaded = true };
            loadedScenes.Add(activeScene);
            return activeScene;
        }

        internal static IEnumerable<GameObject> LiveObjects() =>
            liveObjects.Where(go => !go.destroyed).ToArray();

        internal static List<T> FindLive<T>() where T : class
        {
            var found = new List<T>();
            foreach (GameObject go in liveObjects)
            {
                if (go.destroyed || !go.activeInHierarchy) continue;
                foreach (Component c in go.components)
                    if (!c.destroyed && c is T t) found.Add(t);
            }
            return found;
        }

        internal static Component AddComponent(GameObject go, Type type, bool addRequired)
        {
            if (go.destroyed) return null;
            if (typeof(Transform).IsAssignableFrom(type))
                return type == typeof(RectTransform) ? MakeRectTransform(go) : go.transform;
            if (type.IsAbstract || !typeof(Component).IsAssignableFrom(type))
            {
                Debug.LogError($"Cannot add component of type {type.FullName}: it is abstract or not a component.");
                return null;
            }
            if (addRequired)
                foreach (RequireComponent req in type.GetCustomAttributes<RequireComponent>(true))
                    if (req.m_Type0 != null && go.GetComponent(req.m_Type0) == null)
                        AddComponent(go, ConcreteType(req.m_Type0), true);

            var component = (Component)Activator.CreateInstance(type, true);
            component.owner = go;
            go.components.Add(component);
            if (go.scene != null && component is MonoBehaviour mb) behaviours.Add(mb);
            if (go.scene != null && deferDepth == 0 && go.activeInHierarchy) AwakeAndEnable(component);
            return component;
        }

        // For a required or filled type that is abstract (Collider2D, TMP_Text...): a concrete subclass
        // from the same assembly, the closest in the hierarchy, then by name.
        internal static Type ConcreteType(Type type)
        {
            if (!type.IsAbstract) return type;
            return LoadableTypes(type.Assembly)
                .Where(t => !t.IsAbstract && !t.ContainsGenericParameters && type.IsAssignableFrom(t))
                .OrderBy(t => Depth(t)).ThenBy(t => t.FullName, StringComparer.Ordinal)
                .FirstOrDefault() ?? type;
        }

        private static int Depth(Type t)
        {
            int d = 0;
            for (; t != null; t = t.BaseType) d++;
            return d;
        }

        private static RectTransform MakeRectTransform(GameObject go)
        {
            if (go.transform is RectTransform existing) return existing;
            Transform old = go.transform;
            var rt = new RectTransform { owner = go };
            rt.CopyPoseFrom(old);
            rt.parentTransform = old.parentTransform;
            if (old.parentTransform != null)
                old.parentTransform.children[old.parentTransform.children.IndexOf(old)] = rt;
            foreach (Transform child in old.children)
            {
                child.parentTransform = rt;
                rt.children.Add(child);
            }
            old.children.Clear();
            old.destroyed = true;
            go.components[go.components.IndexOf(old)] = rt;
            go.transformComponent = rt;
            return rt;
        }

        internal static void SetSceneOfTree(GameObject go, SceneData scene)
        {
            if (go.scene == null || scene == null || go.scene == scene) return;
            go.scene = scene;
            foreach (Transform child in go.transform.children) SetSceneOfTree(child.owner, scene);
        }

        internal static void MoveToDontDestroyOnLoad(GameObject go) => SetSceneOfTree(go, dontDestroyScene);

        // ---------- messages ----------

        private static readonly Dictionary<(Type, string, Type), MethodInfo> methodCache = new Dictionary<(Type, string, Type), MethodInfo>();

        // The message method `name` declared on the runtime type or a base class (public or not), taking
        // nothing or one parameter that accepts `arg`.
        internal static MethodInfo FindMethod(Type type, string name, object arg)
        {
            var key = (type, name, arg?.GetType());
            if (methodCache.TryGetValue(key, out MethodInfo cached)) return cached;
            MethodInfo found = null;
            for (Type t = type; t != null && t != typeof(MonoBehaviour) && found == null; t = t.BaseType)
            {
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (m.Name != name || m.ContainsGenericParameters) continue;
                    ParameterInfo[] ps = m.GetParameters();
                    bool fits = ps.Length == 0 ||
                        ps.Length == 1 && (arg == null ? !ps[0].ParameterType.IsValueType : ps[0].ParameterType.IsInstanceOfType(arg));
                    // With a value the one-parameter form wins, without one the parameterless form.
                    if (fits && (found == null || (ps.Length == 1) == (arg != null))) found = m;
                }
            }
            methodCache[key] = found;
            return found;
        }

        internal static bool Invoke(object target, MethodInfo method, object[] args)
        {
            try
            {
                method.Invoke(target, args);
                return true;
            }
            catch (TargetInvocationException e)
            {
                ReportException(e.InnerException ?? e);
                return false;
            }
        }

        internal static void ReportException(Exception e)
        {
            exceptions.Add(e);
            Debug.LogException(e);
        }

        // Per type, whether it has Update / FixedUpdate: each frame skips the other behaviours cheaply.
        private static readonly Dictionary<Type, bool> updates = new Dictionary<Type, bool>(), fixedUpdates = new Dictionary<Type, bool>();

        private static bool Has(Dictionary<Type, bool> cache, MonoBehaviour mb, string message)
        {
            if (!cache.TryGetValue(mb.GetType(), out bool has)) cache[mb.GetType()] = has = FindMethod(mb.GetType(), message, null) != null;
            return has;
        }

        private static void Send(MonoBehaviour mb, string message)
        {
            MethodInfo m = FindMethod(mb.GetType(), message, null);
            // Whatever the method returns is discarded. An IEnumerator Start therefore creates its
            // enumerator but never runs its body, where Unity would run it as a coroutine.
            if (m != null && m.GetParameters().Length == 0) Invoke(mb, m, null);
        }

        private static bool IsRunning(MonoBehaviour mb) =>
            !mb.destroyed && mb.enabled && mb.owner.scene != null && mb.owner.activeInHierarchy;

        private static void AwakeAndEnable(Component c)
        {
            if (c.destroyed || c is not MonoBehaviour mb) { c.awoken = true; return; }
            if (!mb.awoken)
            {
                mb.awoken = true;
                Send(mb, "Awake");
            }
            if (!mb.onEnableCalled && IsRunning(mb))
            {
                mb.onEnableCalled = true;
                Send(mb, "OnEnable");
            }
        }

        // Awake/OnEnable for a tree that has just become active (or been made).
        internal static void ActivateTree(GameObject go)
        {
            if (go.destroyed || go.scene == null || !go.activeInHierarchy) return;
            foreach (Component c in go.components.ToArray())
                if (c.owner == go) AwakeAndEnable(c);
            foreach (Transform child in go.transform.children.ToArray())
                ActivateTree(child.owner);
        }

        private static void DeactivateTree(GameObject go)
        {
            foreach (Component c in go.components.ToArray())
            {
                if (c is not MonoBehaviour mb) continue;
                StopAllCoroutines(mb);
                if (mb.onEnableCalled)
                {
                    mb.onEnableCalled = false;
                    Send(mb, "OnDisable");
                }
            }
            foreach (Transform child in go.transform.children.ToArray())
                DeactivateTree(child.owner);
        }

        internal static void OnActiveChanged(GameObject go, bool wasActive)
        {
            if (go.scene == null || go.destroyed) return;
            bool now = go.activeInHierarchy;
            if (now && !wasActive && deferDepth == 0) ActivateTree(go);
            else if (!now && wasActive) DeactivateTree(go);
        }

        internal static void OnEnabledChanged(Behaviour b)
        {
            if (b is not MonoBehaviour mb || mb.owner == null || mb.owner.scene == null || !mb.awoken) return;
            if (mb.enabled && !mb.onEnableCalled && IsRunning(mb) && deferDepth == 0)
            {
                mb.onEnableCalled = true;
                Send(mb, "OnEnable");
            }
            else if (!mb.enabled && mb.onEnableCalled)
            {
                mb.onEnableCalled = false;
                Send(mb, "OnDisable");
            }
        }

        private static void RunStarts()
        {
            bool any = true;
            while (any)
            {
                any = false;
                foreach (MonoBehaviour mb in behaviours.ToArray())
                {
                    if (mb.started || !mb.awoken || !IsRunning(mb)) continue;
                    mb.started = true;
                    any = true;
                    Send(mb, "Start");
                }
            }
        }

        private static void RunFixedSteps()
        {
            fixedAccumulator += Time.frameDelta;
            // Unity caps a frame's catch-up with Time.maximumDeltaTime, but here there is no cap
            // on the steps per frame. For example, a frameDelta of 1 with fixedDeltaTime 0.02 runs
            // 50 physics steps and 50 FixedUpdate rounds in a single Step, where Unity's default
            // cap of about a third of a second allows about 16.
            while (Time.fixedDeltaTime > 0f && fixedAccumulator >= Time.fixedDeltaTime - 1e-7)
            {
                fixedAccumulator -= Time.fixedDeltaTime;
                Time.inFixedStep = true;
                try
                {
                    // Unity calls FixedUpdate before its internal physics update. Here the
                    // simulation runs first, so each FixedUpdate sees bodies already moved by this
                    // step.
                    try { Physics2D.Simulate(Time.fixedDeltaTime); }
                    catch (Exception e) { ReportException(e); }
                    foreach (MonoBehaviour mb in behaviours.ToArray())
                        if (Has(fixedUpdates, mb, "FixedUpdate") && IsRunning(mb) && mb.started) Send(mb, "FixedUpdate");
                }
                finally { Time.inFixedStep = false; }
            }
        }

        // ---------- coroutines ----------

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            if (routine == null) throw new NullReferenceException("routine is null");
            if (owner.destroyed || owner.owner.scene == null || !owner.owner.activeInHierarchy)
            {
                Debug.LogError($"Coroutine couldn't be started because the game object '{owner.name}' is inactive!");
                return null;
            }
            var c = new Coroutine(owner, routine) { waitFrame = -1 };
            coroutines.Add(c);
            Advance(c);
            return c;
        }

        internal static void StopCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            foreach (Coroutine c in coroutines.ToArray())
                if (c.owner == owner && c.routine == routine) Finish(c);
        }

        internal static void StopCoroutine(MonoBehaviour owner, Coroutine routine)
        {
            if (routine != null && routine.owner == owner) Finish(routine);
        }

        internal static void StopAllCoroutines(MonoBehaviour owner)
        {
            foreach (Coroutine c in coroutines.ToArray())
                if (c.owner == owner) Finish(c);
        }

        private static void Finish(Coroutine c)
        {
            if (c.finished) return;
            c.finished = true;
            coroutines.Remove(c);
        }

        private static bool Ready(Coroutine c) =>
            Time.frameCount > c.waitFrame &&
            Time.timeD >= c.resumeTime - 1e-6 &&
            (c.waitCoroutine == null || c.waitCoroutine.finished) &&
            (c.waitOperation == null || c.waitOperation.isDone);

        private static void RunCoroutines()
        {
            foreach (Coroutine c in coroutines.ToArray())
                if (!c.finished && Ready(c)) Advance(c);
        }

        // One step of a coroutine: run it to its next yield and note what it waits for.
        private static void Advance(Coroutine c)
        {
            c.waitCoroutine = null;
            c.waitOperation = null;
            c.resumeTime = 0;
            bool more;
            try { more = c.routine.MoveNext(); }
            catch (Exception e)
            {
                ReportException(e);
                more = false;
            }
            if (c.finished) return; // stopped while it ran
            if (!more)
            {
                Finish(c);
                // A coroutine that waits for this one goes on at once, as in Unity.
                Coroutine waiter = c.waiter;
                if (waiter != null && !waiter.finished && waiter.waitCoroutine == c && waiter.waitFrame < Time.frameCount && Ready(waiter))
                    Advance(waiter);
                return;
            }
            c.waitFrame = Time.frameCount;
            switch (c.routine.Current)
            {
                case WaitForSeconds w:
                    c.resumeTime = Time.timeD + w.seconds;
                    break;
                case Coroutine other when other != c:
                    c.waitCoroutine = other;
                    other.waiter = c;
                    break;
                case AsyncOperation op:
                    c.waitOperation = op;
                    break;
                case IEnumerator nested:
                    Coroutine child = StartCoroutine(c.owner, nested);
                    if (child != null)
                    {
                        c.waitCoroutine = child;
                        child.waiter = c;
                    }
                    break;
            }
        }

        // ---------- destroy ----------

        internal static void QueueDestroy(Object obj, float delay) => destroyQueue.Add((obj, Time.timeD + delay));

        private static void EndOfFrame()
        {
            ProcessDestroys();
            if (pendingSingleLoad is int index)
            {
                pendingSingleLoad = null;
                LoadSceneNow(index, LoadSceneMode.Single, null);
            }
        }

        private static void ProcessDestroys()
        {
            for (int guard = 0; guard < 100; guard++)
            {
                var due = destroyQueue.Where(d => d.time <= Time.timeD + 1e-6).ToList();
                if (due.Count == 0) break;
                destroyQueue.RemoveAll(d => d.time <= Time.timeD + 1e-6);
                foreach (var d in due) DestroyNow(d.obj);
            }
            Compact();
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj.destroyed) return;
            switch (obj)
            {
                case GameObject go:
                    DestroyTree(go, true);
                    break;
                case Transform:
                    Debug.LogError("Destroying the transform component is not allowed.");
                    break;
                case Component c:
                    if (c is MonoBehaviour mb) Teardown(mb, true);
                    c.destroyed = true;
                    c.owner.components.Remove(c);
                    break;
                default:
                    obj.destroyed = true;
                    break;
            }
        }

        private static void DestroyTree(GameObject go, bool messages)
        {
            if (go.transform.parentTransform != null)
            {
                go.transform.parentTransform.children.Remove(go.transform);
                go.transform.parentTransform = null;
            }
            var tree = new List<GameObject>();
            Collect(go, tree);
            if (messages)
                foreach (GameObject g in tree)
                    foreach (Component c in g.components.ToArray())
                        if (c is MonoBehaviour mb && mb.onEnableCalled)
                        {
                            mb.onEnableCalled = false;
                            Send(mb, "OnDisable");
                        }
            foreach (GameObject g in tree)
                foreach (Component c in g.components.ToArray())
                    if (c is MonoBehaviour mb) Teardown(mb, messages);
            foreach (GameObject g in tree)
            {
                g.destroyed = true;
                foreach (Component c in g.components) c.destroyed = true;
            }
        }

        private static void Collect(GameObject go, List<GameObject> into)
        {
            into.Add(go);
            foreach (Transform child in go.transform.children) Collect(child.owner, into);
        }

        private static void Teardown(MonoBehaviour mb, bool messages)
        {
            StopAllCoroutines(mb);
            if (!messages) return;
            if (mb.onEnableCalled)
            {
                mb.onEnableCalled = false;
                Send(mb, "OnDisable");
            }
            if (mb.awoken && !mb.destroyed) Send(mb, "OnDestroy");
        }

        private static void Compact()
        {
            liveObjects.RemoveAll(g => g.destroyed);
            behaviours.RemoveAll(b => b.destroyed);
        }

        // ---------- scenes ----------

        internal static void RequestSingleLoad(int buildIndex) => pendingSingleLoad = buildIndex;

        internal static void AddOperation(AsyncOperation op) => operations.Add(op);

        internal static SceneData LoadSceneNow(int buildIndex, LoadSceneMode mode, SceneData into)
        {
            if (!registeredScenes.TryGetValue(buildIndex, out var entry))
            {
                Debug.LogError($"Scene with build index {buildIndex} couldn't be loaded: it is not registered.");
                return null;
            }
            if (mode == LoadSceneMode.Single)
                foreach (SceneData s in loadedScenes.ToArray())
                    if (s != into) UnloadNow(s);
            SceneData scene = into ?? new SceneData(buildIndex, entry.name);
            scene.isLoaded = true;
            if (!loadedScenes.Contains(scene)) loadedScenes.Add(scene);
            if (mode == LoadSceneMode.Single || activeScene == null) activeScene = scene;
            // Unity logs nothing when a scene loads. This stub logs every load, and UnloadNow logs
            // each unload except that of the DontDestroyOnLoad scene.
            Debug.Log($"Scene {buildIndex} {entry.name} loaded ({mode})");
            BuildScene(scene, entry.build);
            return scene;
        }

        private static void BuildScene(SceneData scene, Action build)
        {
            SceneData previousScene = buildingScene;
            List<GameObject> previousDeferred = deferred;
            buildingScene = scene;
            deferred = new List<GameObject>();
            deferDepth++;
            List<GameObject> created;
            try
            {
                try { build?.Invoke(); }
                catch (Exception e) { ReportException(e); }
                Serializer.FillUnsetReferences(deferred.Where(g => !g.isClone).ToList(), Serializer.SceneContext(scene));
            }
            finally
            {
                created = deferred;
                deferDepth--;
                buildingScene = previousScene;
                deferred = previousDeferred;
            }
            if (deferDepth > 0) { deferred?.AddRange(created); return; }
            foreach (GameObject go in created)
                if (!go.destroyed && go.scene != null && go.activeInHierarchy)
                    foreach (Component c in go.components.ToArray())
                        if (c.owner == go) AwakeAndEnable(c);
        }

        internal static void UnloadNow(SceneData scene)
        {
            foreach (GameObject go in liveObjects.ToArray())
                if (!go.destroyed && go.scene == scene && go.transform.parentTransform == null)
                    DestroyTree(go, true);
            scene.isLoaded = false;
            loadedScenes.Remove(scene);
            if (scene != dontDestroyScene) Debug.Log($"Scene {scene.buildIndex} {scene.name} unloaded");
            if (activeScene == scene) activeScene = loadedScenes.FirstOrDefault();
            Compact();
        }

        internal static IEnumerable<GameObject> ObjectsIn(SceneData scene) =>
            liveObjects.Where(g => !g.destroyed && g.scene == scene);
    }
}
