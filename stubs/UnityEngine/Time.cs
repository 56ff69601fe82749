// Stand-in for Unity: Time, simulated by the Engine's frame loop (nothing sleeps).
namespace UnityEngine
{
    public static class Time
    {
        internal static double timeD, unscaledTimeD;
        internal static float frameDelta;
        internal static bool inFixedStep;
        private static float _timeScale = 1f;

        public static float time => (float)timeD;
        public static float deltaTime => inFixedStep ? fixedDeltaTime : frameDelta;
        public static float unscaledTime => (float)unscaledTimeD;
        public static int frameCount { get; internal set; }
        public static float fixedDeltaTime { get; set; } = 0.02f;

        public static float timeScale
        {
            get => _timeScale;
            set => _timeScale = value < 0f ? 0f : value;
        }

        /// <summary>
        /// Not part of Unity's Time: puts every value back to its starting one, for a fresh run.
        /// </summary>
        internal static void Reset()
        {
            timeD = unscaledTimeD = 0;
            frameDelta = 0f;
            inFixedStep = false;
            _timeScale = 1f;
            frameCount = 0;
            fixedDeltaTime = 0.02f;
        }
    }
}
