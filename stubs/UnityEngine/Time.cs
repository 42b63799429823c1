// Stand-in for Unity's UnityEngine.Time: a fixed frame step (1/30 s) scaled by timeScale, so a run of the same commands gives the same result.
namespace UnityEngine
{
    public static class Time
    {
        public const float FrameStep = 1f / 30f;

        private static float scale = 1f;

        public static float timeScale
        {
            get { return scale; }
            set { scale = value < 0f ? 0f : value; }
        }

        public static float deltaTime { get; private set; }

        public static float unscaledDeltaTime { get; private set; }

        public static float time { get; private set; }

        public static int frameCount { get; private set; }

        internal static void Advance()
        {
            frameCount++;
            unscaledDeltaTime = FrameStep;
            deltaTime = FrameStep * scale;
            time += deltaTime;
        }

        internal static void Reset()
        {
            scale = 1f;
            deltaTime = 0f;
            unscaledDeltaTime = 0f;
            time = 0f;
            frameCount = 0;
            Random.Reset();
            Input.Reset();
        }
    }
}
