// Stand-in for UnityEngine.Application (the engine cannot be had here): the client runs as the Android build on a phone; an opened link is shown.
using System;
using System.IO;

namespace UnityEngine
{
    public enum RuntimePlatform
    {
        Android = 11,
    }

    public enum LogType
    {
        Error = 0,
        Warning = 2,
        Log = 3,
        Exception = 4,
    }

    public delegate void LogCallback(string condition, string stackTrace, LogType type);

    public static class Application
    {
        static LogCallback s_Registered;

        public static event LogCallback logMessageReceived;

        public static RuntimePlatform platform
        {
            get { return RuntimePlatform.Android; }
        }

        public static int targetFrameRate { get; set; } = 30;

        public static string persistentDataPath
        {
            get
            {
                Directory.CreateDirectory(EngineHost.DataPath);
                return EngineHost.DataPath;
            }
        }

        public static string streamingAssetsPath
        {
            get { return Path.Combine(AppContext.BaseDirectory, "StreamingAssets"); }
        }

        public static bool isMobilePlatform
        {
            get { return true; }
        }

        public static bool isPlaying
        {
            get { return true; }
        }

        public static void Quit()
        {
            EngineHost.QuitRequested = true;
        }

        // On standard output, where the screen goes, as the browser would show it.
        public static void OpenURL(string url)
        {
            Console.WriteLine("open: " + url);
        }

        public static void RegisterLogCallback(LogCallback handler)
        {
            s_Registered = handler;
        }

        internal static void RaiseLog(string condition, string stackTrace, LogType type)
        {
            logMessageReceived?.Invoke(condition, stackTrace, type);
            s_Registered?.Invoke(condition, stackTrace, type);
        }
    }
}
