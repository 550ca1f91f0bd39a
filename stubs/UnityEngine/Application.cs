// Stand-in for the Unity engine: Application, Debug, Screen and QualitySettings.
// persistentDataPath comes from the setting UNITY_PERSISTENT_DATA_PATH, systemLanguage from UNITY_SYSTEM_LANGUAGE.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public static class Application
    {
        /// <summary>Every address OpenURL was asked to open, in order.</summary>
        public static readonly List<string> OpenedUrls = new List<string>();

        public static string persistentDataPath
        {
            get
            {
                string path = Environment.GetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH");
                if (string.IsNullOrEmpty(path))
                    path = Path.Combine(Path.GetTempPath(), "RenriLia", "data");
                Directory.CreateDirectory(path);
                return path;
            }
        }

        public static string streamingAssetsPath
        {
            get { return Path.Combine(AppContext.BaseDirectory, "StreamingAssets"); }
        }

        public static string version
        {
            // Fixed at "1.0.0"; Unity returns the version set in the project's Player Settings.
            get { return "1.0.0"; }
        }

        public static int targetFrameRate { get; set; }

        public static SystemLanguage systemLanguage
        {
            get
            {
                SystemLanguage language;
                string setting = Environment.GetEnvironmentVariable("UNITY_SYSTEM_LANGUAGE");
                return Enum.TryParse(setting, true, out language) ? language : SystemLanguage.English;
            }
        }

        /// <summary>
        /// Only records the address; Unity opens it with the system's default handler, such as a
        /// browser.
        /// </summary>
        public static void OpenURL(string url)
        {
            OpenedUrls.Add(url);
        }

        /// <summary>
        /// Does nothing here; Unity closes the running player.
        /// </summary>
        public static void Quit()
        {
        }
    }

    public enum SystemLanguage
    {
        English = 10,
        Russian = 30,
        Ukrainian = 38,
        Belarusian = 2,
        Unknown = 42
    }

    public static class Debug
    {
        static void Write(string level, object message)
        {
            Console.Error.WriteLine(level + message);
        }

        public static void Log(object message)
        {
            Write("", message);
        }

        public static void Log(object message, Object context)
        {
            Write("", message);
        }

        public static void LogWarning(object message)
        {
            Write("Warning: ", message);
        }

        public static void LogWarning(object message, Object context)
        {
            Write("Warning: ", message);
        }

        public static void LogError(object message)
        {
            Write("Error: ", message);
        }

        public static void LogError(object message, Object context)
        {
            Write("Error: ", message);
        }

        public static void LogException(Exception exception)
        {
            Engine.Errors.Add(exception);
            Write("Exception: ", exception);
        }

        public static void DrawLine(Vector3 start, Vector3 end, Color color)
        {
        }

        public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration)
        {
        }
    }

    public static class Screen
    {
        /// <summary>
        /// Fixed, writable values here; Unity reports the real display through read-only width,
        /// height and dpi properties.
        /// </summary>
        public static int width = 1080;
        public static int height = 1920;
        public static float dpi = 320f;
        public static int sleepTimeout;
    }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
        public const int SystemSetting = -2;
    }

    public static class QualitySettings
    {
        public static int masterTextureLimit;
    }
}
