// Stand-in for Unity's UnityEngine.Profiling namespace, which an unused recorder fragment in src/ imports; nothing in it is called.
namespace UnityEngine.Profiling
{
    public static class Profiler
    {
    }
}
