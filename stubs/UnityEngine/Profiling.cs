// Stand-in for Unity's profiler (UnityEngine.Profiling): inert, nothing is recorded.
namespace UnityEngine.Profiling
{
    public static class Profiler
    {
        /// <summary>
        /// Does nothing in this stub; in Unity it frees the profiler's resources for the calling
        /// thread.
        /// </summary>
        public static void EndThreadProfiling() { }
    }
}
