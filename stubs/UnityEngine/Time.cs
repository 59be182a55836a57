// Stand-in for Unity's Time (UnityEngine): clocks advanced by EngineHost.Step; realtime is the unscaled simulated clock.
namespace UnityEngine {
    public static class Time {
        public static float timeScale { get; set; } = 1;
        public static float deltaTime { get; private set; }
        public static float unscaledDeltaTime { get; private set; }
        public static float time { get; private set; }
        public static float unscaledTime { get; private set; }
        public static float realtimeSinceStartup => unscaledTime;
        public static int frameCount { get; private set; }

        internal static void Advance(float dt) {
            unscaledDeltaTime = dt;
            // deltaTime is not capped here, unlike Unity, which clamps it to Time.maximumDeltaTime
            // (a third of a second by default).
            deltaTime = dt * timeScale;
            unscaledTime += dt;
            time += deltaTime;
            frameCount++;
        }
        internal static void Reset() {
            timeScale = 1;
            deltaTime = unscaledDeltaTime = time = unscaledTime = 0;
            frameCount = 0;
        }
    }
}
