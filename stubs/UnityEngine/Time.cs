// Stand-in for UnityEngine's Time (Unity engine), written for this project's scripts.
namespace UnityEngine
{
    public static class Time
    {
        // Advanced by EngineHost.Step.
        public static float time
        {
            get { return (float)EngineLoop.s_Time; }
        }

        public static float deltaTime { get; internal set; }
    }
}
