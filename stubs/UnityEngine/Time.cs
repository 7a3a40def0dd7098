// Stand-in for Unity's Time: simulated; each frame the engine advances it by a fixed step.
namespace UnityEngine
{
    /// <summary>
    /// Advance adds each frame's step, scaled by timeScale only for deltaTime and time;
    /// realtimeSinceStartup also counts these steps here, where Unity reads the real clock.
    /// </summary>
    public class Time
    {
        internal static float s_LevelLoad;

        public static float time { get; private set; }
        public static float deltaTime { get; private set; } = 1f / 30;
        public static float unscaledTime { get; private set; }
        public static float unscaledDeltaTime { get; private set; }
        public static float realtimeSinceStartup { get; private set; }
        public static float timeSinceLevelLoad { get { return time - s_LevelLoad; } }
        public static int frameCount { get; private set; }
        public static float timeScale { get; set; } = 1;
        public static float fixedDeltaTime { get; set; } = 0.02f;

        internal static void Advance(float step)
        {
            frameCount++;
            unscaledDeltaTime = step;
            unscaledTime += step;
            realtimeSinceStartup += step;
            deltaTime = step * timeScale;
            time += deltaTime;
        }

        internal static void Reset()
        {
            time = unscaledTime = unscaledDeltaTime = realtimeSinceStartup = s_LevelLoad = 0;
            deltaTime = Engine.FrameStep;
            frameCount = 0;
            timeScale = 1;
            fixedDeltaTime = 0.02f;
        }
    }
}
