// Stand-in for Unity: the screen (a 1920x1080 desktop), the resolution the game asks for, the cursor, languages.
namespace UnityEngine
{
    public static class Screen
    {
        private static readonly Resolution Desktop = new Resolution { width = 1920, height = 1080 };

        /// <summary>Size of the game's window in pixels; SetResolution changes it.</summary>
        public static int width { get; private set; } = Desktop.width;
        public static int height { get; private set; } = Desktop.height;
        public static bool fullScreen { get; set; } = true;

        /// <summary>The desktop's resolution.</summary>
        public static Resolution currentResolution => Desktop;

        public static void SetResolution(int width, int height, bool fullscreen)
        {
            Screen.width = width;
            Screen.height = height;
            fullScreen = fullscreen;
        }

        internal static void Reset()
        {
            SetResolution(Desktop.width, Desktop.height, true);
            Cursor.visible = true;
        }
    }

    public struct Resolution
    {
        public int width { get; set; }
        public int height { get; set; }
    }

    public static class Cursor
    {
        public static bool visible { get; set; } = true;
    }

    /// <summary>The languages the game names, with Unity's values.</summary>
    public enum SystemLanguage
    {
        English = 10,
        Russian = 30,
    }
}
