// Stand-in for the Google Play Games plugin: its debug log, written to the Unity console when enabled.
namespace GooglePlayGames.OurUtils
{
    internal static class Logger
    {
        internal static bool DebugLogEnabled;

        internal static void d(string message)
        {
            if (DebugLogEnabled)
                UnityEngine.Debug.Log("[Play Games Plugin] " + message);
        }

        internal static void w(string message)
        {
            UnityEngine.Debug.LogWarning("[Play Games Plugin] " + message);
        }
    }
}
