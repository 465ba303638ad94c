// Stand-in for UnityEngine.Time (the engine cannot be had here): advanced by EngineHost.Frame on the real clock.
namespace UnityEngine
{
    public static class Time
    {
        static double s_LastFrame = -1;

        public static float time { get; private set; }

        public static float deltaTime { get; private set; } = 1f / 30f;

        public static int frameCount { get; private set; }

        public static float realtimeSinceStartup
        {
            get { return (float)EngineHost.Clock.Elapsed.TotalSeconds; }
        }

        internal static void Advance()
        {
            double now = EngineHost.Clock.Elapsed.TotalSeconds;
            if (s_LastFrame >= 0)
            {
                // Unlike Unity, no Time.maximumDeltaTime cap here: a long stall yields one large
                // step.
                deltaTime = (float)System.Math.Max(now - s_LastFrame, 1e-4);
            }
            s_LastFrame = now;
            time += deltaTime;
            frameCount++;
        }
    }
}
