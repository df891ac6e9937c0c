// Stand-in for UnityEngine.Time: frames of a fixed 0.02 s; scaled time stands still at timeScale 0.
namespace UnityEngine
{
    public static class Time
    {
        const float frame = 0.02f;

        public static float timeScale = 1;
        public static float time { get; private set; }
        public static float deltaTime { get; private set; }
        public static float unscaledDeltaTime => frame;

        internal static void Advance()
        {
            deltaTime = frame * timeScale;
            time += deltaTime;
        }

        internal static void Reset()
        {
            timeScale = 1;
            time = deltaTime = 0;
        }
    }
}
