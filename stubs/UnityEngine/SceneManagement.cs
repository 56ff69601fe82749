// Stand-in for Unity: scenes by build index. What each index holds is registered by the start
// (Engine.RegisterScene); loading builds it, unloading destroys its objects.
using System.Linq;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    internal sealed class SceneData
    {
        public int buildIndex;
        public string name;
        public bool isLoaded;

        public SceneData(int buildIndex, string name)
        {
            this.buildIndex = buildIndex;
            this.name = name;
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode
    {
        Single = 0,
        Additive = 1,
    }

    public struct Scene
    {
        internal readonly SceneData data;

        internal Scene(SceneData data) { this.data = data; }

        public int buildIndex => data?.buildIndex ?? -1;
    }

    public static class SceneManager
    {
        // Single: at the end of the current frame everything but DontDestroyOnLoad objects is destroyed
        // and the scene is built.
        public static void LoadScene(int sceneBuildIndex) => Engine.RequestSingleLoad(sceneBuildIndex);

        // Progress rises over the next frames; the scene is built (Awake) just before isDone turns true.
        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex, LoadSceneMode mode)
        {
            var op = new AsyncOperation();
            op.step = o =>
            {
                o.frames++;
                if (o.frames < 3)
                {
                    o.progress = 0.45f * o.frames;
                    return;
                }
                Engine.LoadSceneNow(sceneBuildIndex, mode, null);
                o.progress = 1f;
                o.isDone = true;
            };
            Engine.AddOperation(op);
            return op;
        }

        public static AsyncOperation UnloadSceneAsync(int sceneBuildIndex)
        {
            SceneData scene = Engine.loadedScenes.FirstOrDefault(s => s.buildIndex == sceneBuildIndex);
            if (scene == null || Engine.loadedScenes.Count < 2)
            {
                Debug.LogError($"Scene {sceneBuildIndex} can't be unloaded: it is not loaded, or it is the last loaded scene.");
                return null;
            }
            var op = new AsyncOperation();
            op.step = o =>
            {
                if (scene.isLoaded) Engine.UnloadNow(scene);
                o.progress = 1f;
                o.isDone = true;
            };
            Engine.AddOperation(op);
            return op;
        }

        public static Scene GetActiveScene() => new Scene(Engine.activeScene);
    }
}
