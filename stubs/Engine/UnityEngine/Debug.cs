// Stand-in for UnityEngine.Debug (the engine cannot be had here): logs to Console.Error and feeds Application.logMessageReceived.
using System;

namespace UnityEngine
{
    public class Logger
    {
        public bool logEnabled { get; set; } = true;
    }

    public static class Debug
    {
        static readonly object s_Lock = new object();
        [ThreadStatic] static bool s_InCallback;

        public static Logger logger { get; } = new Logger();

        public static void Log(object message)
        {
            // Log, LogWarning and LogError hand an empty stack trace to the console and to
            // logMessageReceived here, while Unity by default passes the caller's stack trace.
            Write(LogType.Log, message, "");
        }

        public static void LogWarning(object message)
        {
            Write(LogType.Warning, message, "");
        }

        public static void LogError(object message)
        {
            Write(LogType.Error, message, "");
        }

        public static void LogException(Exception exception)
        {
            Write(LogType.Exception, exception.GetType().Name + ": " + exception.Message, exception.StackTrace ?? "");
        }

        static void Write(LogType type, object message, string stackTrace)
        {
            if (!(EngineHost.LogOverride ?? logger.logEnabled))
            {
                return;
            }
            string text = message == null ? "Null" : message.ToString();
            lock (s_Lock)
            {
                Console.Error.WriteLine(type == LogType.Log ? text : type + ": " + text);
                if (stackTrace.Length > 0)
                {
                    Console.Error.WriteLine(stackTrace);
                }
            }
            if (s_InCallback || !EngineHost.IsMainThread)
            {
                return;
            }
            s_InCallback = true;
            try
            {
                Application.RaiseLog(text, stackTrace, type);
            }
            catch (Exception e)
            {
                lock (s_Lock)
                {
                    Console.Error.WriteLine("Exception in log callback: " + e);
                }
            }
            finally
            {
                s_InCallback = false;
            }
        }
    }
}
