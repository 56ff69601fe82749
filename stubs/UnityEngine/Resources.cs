// Stand-in for Unity: Resources.Load reads the JSON assets under Resources.Root (format in README),
// and text files (<path>.txt) as TextAsset.
using System;
using System.IO;

namespace UnityEngine
{
    public static class Resources
    {
        public static string Root { get; } = Path.Combine(AppContext.BaseDirectory, "Resources");

        public static Object Load(string path) => AssetLoader.Load(path);

        public static T Load<T>(string path) where T : Object =>
            typeof(T) == typeof(TextAsset) ? AssetLoader.LoadText(path) as T : AssetLoader.Adapt(AssetLoader.Load(path), typeof(T)) as T;
    }

    // A text file under Resources (<path>.txt).
    public class TextAsset : Object
    {
        public string text { get; internal set; } = "";
    }
}
