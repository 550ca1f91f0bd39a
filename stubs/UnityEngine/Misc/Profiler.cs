// Stand-in for the Unity engine: UnityEngine.Profiling. The game only imports the namespace and calls nothing in it.
using System;

namespace UnityEngine.Profiling
{
    public static class Profiler
    {
    }
}
