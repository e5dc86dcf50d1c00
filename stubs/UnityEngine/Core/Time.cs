// Stand-in for Unity's API (time): only the members the game's scripts call; not Unity's code.
namespace UnityEngine
{
    // Every frame is 0.02 s of real time; scaled time moves by 0.02 x timeScale.
    public static class Time
    {
        internal const double FrameSeconds = 0.02;
        internal static double timeValue;
        internal static double unscaledValue;

        public static float time => (float)timeValue;

        public static float deltaTime { get; internal set; } = (float)FrameSeconds;

        public static float fixedDeltaTime { get; set; } = (float)FrameSeconds;

        public static float timeScale { get; set; } = 1f;

        public static int frameCount { get; internal set; }

        internal static void Advance()
        {
            frameCount++;
            double scale = timeScale > 0f ? timeScale : 0.0;
            deltaTime = (float)(FrameSeconds * scale);
            timeValue += FrameSeconds * scale;
            unscaledValue += FrameSeconds;
        }

        internal static void Reset()
        {
            timeValue = 0;
            unscaledValue = 0;
            frameCount = 0;
            timeScale = 1f;
            fixedDeltaTime = (float)FrameSeconds;
            deltaTime = (float)FrameSeconds;
        }
    }
}
