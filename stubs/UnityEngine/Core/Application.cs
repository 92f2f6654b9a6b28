// Engine stand-in: UnityEngine.Application: the platform (a Linux standalone player), folders, logging and quit.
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
        LinuxEditor = 16,
        WebGLPlayer = 17,
        PS4 = 25,
        XboxOne = 27,
        Switch = 32
    }

    public enum SystemLanguage
    {
        English = 10,
        French = 14,
        German = 15,
        Italian = 21,
        Japanese = 22,
        Portuguese = 28,
        Russian = 30,
        Spanish = 34,
        Unknown = 42
    }

    public static class Application
    {
        public delegate void LogCallback(string condition, string stack_trace, LogType type);

        public static event LogCallback logMessageReceived;

        public static event Action quitting;

        public static RuntimePlatform platform { get; private set; }

        public static bool isEditor
        {
            get { return platform == RuntimePlatform.WindowsEditor || platform == RuntimePlatform.OSXEditor || platform == RuntimePlatform.LinuxEditor; }
        }

        public static bool isConsolePlatform
        {
            get { return platform == RuntimePlatform.XboxOne || platform == RuntimePlatform.PS4 || platform == RuntimePlatform.Switch; }
        }

        public static bool isMobilePlatform
        {
            get { return platform == RuntimePlatform.Android || platform == RuntimePlatform.IPhonePlayer; }
        }

        public static bool isPlaying
        {
            get { return true; }
        }

        public static bool isFocused
        {
            get { return true; }
        }

        public static int targetFrameRate = -1;

        public static bool runInBackground;

        public static string version
        {
            get { return "1.0"; }
        }

        public static SystemLanguage systemLanguage
        {
            get { return SystemLanguage.English; }
        }

        public static string persistentDataPath
        {
            get
            {
                Directory.CreateDirectory(Headless.PersistentDataPath);
                return Headless.PersistentDataPath;
            }
        }

        public static string dataPath
        {
            get { return Path.GetDirectoryName(Headless.ResourcesPath); }
        }

        public static string streamingAssetsPath
        {
            get { return Path.Combine(dataPath, "StreamingAssets"); }
        }

        public static void Quit()
        {
            Headless.QuitRequested = true;
            if (quitting != null)
            {
                quitting();
            }
        }

        public static void OpenURL(string url)
        {
        }

        internal static void ResetPlatform()
        {
            platform = RuntimePlatform.LinuxPlayer;
        }

        internal static void Log(LogType type, string message, string stack_trace)
        {
            if (logMessageReceived != null)
            {
                logMessageReceived(message, stack_trace, type);
            }
        }

        static Application()
        {
            ResetPlatform();
        }
    }
}
