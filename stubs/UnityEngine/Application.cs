// Stand-in for Unity: Application. Quit asks the Engine's loop to end.
namespace UnityEngine
{
    public static class Application
    {
        public static void Quit() => Engine.QuitRequested = true;
    }
}
