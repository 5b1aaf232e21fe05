// Engine stand-in: UnityEngine.Application, Screen, SystemInfo and the enums they use. The
// device's answers come from settings: GAME_LANGUAGE, GAME_OS, GAME_DEVICE_ID, GAME_DATA.
using System;
using System.IO;

namespace UnityEngine
{
    public enum RuntimePlatform
    {
        OSXEditor = 0,
        OSXPlayer = 1,
        WindowsPlayer = 2,
        WindowsEditor = 7,
        IPhonePlayer = 8,
        Android = 11,
        LinuxPlayer = 13,
        LinuxEditor = 16
    }

    public enum SystemLanguage
    {
        Afrikaans, Arabic, Basque, Belarusian, Bulgarian, Catalan, Chinese, Czech, Danish, Dutch,
        English, Estonian, Faroese, Finnish, French, German, Greek, Hebrew, Hugarian, Icelandic,
        Indonesian, Italian, Japanese, Korean, Latvian, Lithuanian, Norwegian, Polish, Portuguese,
        Romanian, Russian, SerboCroatian, Slovak, Slovenian, Spanish, Swedish, Thai, Turkish,
        Ukrainian, Vietnamese, ChineseSimplified, ChineseTraditional, Unknown,
        Hungarian = 18
    }

    public enum LogType
    {
        Error,
        Assert,
        Warning,
        Log,
        Exception
    }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
    }

    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);

        public static event LogCallback logMessageReceived;
        public static event LogCallback logMessageReceivedThreaded;

        internal static bool s_QuitRequested;

        internal static void RaiseLog(string condition, string stackTrace, LogType type)
        {
            LogCallback threaded = logMessageReceivedThreaded;
            if (threaded != null)
                threaded(condition, stackTrace, type);
            LogCallback main = logMessageReceived;
            if (main != null)
                main(condition, stackTrace, type);
        }

        internal static void ResetEvents()
        {
            logMessageReceived = null;
            logMessageReceivedThreaded = null;
            s_QuitRequested = false;
        }

        public static RuntimePlatform platform
        {
            // Always reports Android, unlike Unity, which reports the platform the player actually
            // runs on.
            get { return RuntimePlatform.Android; }
        }

        public static string version
        {
            get { return Environment.GetEnvironmentVariable("GAME_VERSION") ?? "1.0.0"; }
        }

        public static string bundleIdentifier
        {
            get { return "com.standin.game"; }
        }

        public static string identifier
        {
            get { return bundleIdentifier; }
        }

        public static SystemLanguage systemLanguage
        {
            get
            {
                string setting = Environment.GetEnvironmentVariable("GAME_LANGUAGE");
                SystemLanguage language;
                if (!string.IsNullOrEmpty(setting) && Enum.TryParse(setting, true, out language))
                    return language;
                return SystemLanguage.English;
            }
        }

        public static string persistentDataPath
        {
            get
            {
                string path = Environment.GetEnvironmentVariable("GAME_DATA");
                if (string.IsNullOrEmpty(path))
                    path = Path.Combine(Path.GetTempPath(), "game-data");
                Directory.CreateDirectory(path);
                return path;
            }
        }

        public static string temporaryCachePath
        {
            get
            {
                string path = Path.Combine(persistentDataPath, "cache");
                Directory.CreateDirectory(path);
                return path;
            }
        }

        public static string dataPath
        {
            get { return Assets.Root; }
        }

        public static int targetFrameRate { get; set; }

        public static void OpenURL(string url)
        {
            // Only logs the address, unlike Unity, which opens it in the system's browser or
            // handler.
            Debug.Log("[Application] OpenURL " + url);
        }

        public static void Quit()
        {
            // Only raises the flag and logs; unlike Unity, the process keeps running.
            s_QuitRequested = true;
            Debug.Log("[Application] Quit");
        }
    }

    public static class Screen
    {
        public static int width
        {
            // Fixed at 1280 by 720, unlike Unity, which reports the current screen or window size.
            get { return 1280; }
        }

        public static int height
        {
            get { return 720; }
        }

        public static int sleepTimeout { get; set; }
    }

    public static class SystemInfo
    {
        public static string operatingSystem
        {
            get { return Environment.GetEnvironmentVariable("GAME_OS") ?? "Android OS 8.0.0 / API-26 (stand-in)"; }
        }

        public static string deviceUniqueIdentifier
        {
            get { return Environment.GetEnvironmentVariable("GAME_DEVICE_ID") ?? "stand-in-device"; }
        }

        public static string graphicsDeviceVersion
        {
            get { return "OpenGL ES 3.0 (stand-in)"; }
        }
    }

    /// <summary>The download cache: a bundle downloaded through WWW.LoadFromCacheOrDownload is
    /// marked in the data folder's cache, so a later run takes it from there.</summary>
    public static class Caching
    {
        public static long maximumAvailableDiskSpace { get; set; }

        internal static string Marker(string url, string version)
        {
            string name = Path.GetFileName(url.Split('?')[0]);
            return Path.Combine(Application.temporaryCachePath, name + "." + version);
        }

        public static bool IsVersionCached(string url, Hash128 hash)
        {
            return File.Exists(Marker(url, hash.ToString()));
        }
    }

    public static class GUIUtility
    {
        public static string systemCopyBuffer { get; set; } = string.Empty;
    }

    public static class AudioListener
    {
        public static float volume { get; set; } = 1f;
    }
}
