// Stand-in for the Unity engine: simulated time, advanced by the engine's frame loop, never by the wall clock.
namespace UnityEngine
{
    public static class Time
    {
        static float scale = 1f;

        public static float time { get; private set; }
        public static float deltaTime { get; private set; }
        public static float unscaledTime { get; private set; }
        public static float unscaledDeltaTime { get; private set; }
        public static float realtimeSinceStartup { get; private set; }
        public static float fixedDeltaTime { get; set; }
        public static int frameCount { get; private set; }

        public static float timeScale
        {
            get { return scale; }
            set { scale = value < 0f ? 0f : value; }
        }

        static Time()
        {
            fixedDeltaTime = Engine.FrameStep;
        }

        internal static void Advance(float step)
        {
            frameCount++;
            unscaledDeltaTime = step;
            unscaledTime += step;
            // Unity reads the real clock; this stub only adds the step.
            realtimeSinceStartup += step;
            deltaTime = step * scale;
            time += deltaTime;
        }

        internal static void ResetClock()
        {
            scale = 1f;
        }
    }
}
