// Engine stand-in: UnityEngine.Debug; messages go to Application.logMessageReceived, as in Unity.
using System;

namespace UnityEngine
{
    /// <summary>
    /// Sends each message to Application.Log with its LogType and an empty or exception stack
    /// trace; unlike Unity, the context object is ignored, isDebugBuild is always true, and
    /// DrawLine, DrawRay and Break do nothing.
    /// </summary>
    public enum LogType
    {
        Error,
        Assert,
        Warning,
        Log,
        Exception
    }

    public static class Debug
    {
        public static bool isDebugBuild
        {
            get { return true; }
        }

        public static void Log(object message)
        {
            Application.Log(LogType.Log, Convert.ToString(message), string.Empty);
        }

        public static void Log(object message, Object context)
        {
            Log(message);
        }

        public static void LogFormat(string format, params object[] args)
        {
            Log(string.Format(format, args));
        }

        public static void LogWarning(object message)
        {
            Application.Log(LogType.Warning, Convert.ToString(message), string.Empty);
        }

        public static void LogWarning(object message, Object context)
        {
            LogWarning(message);
        }

        public static void LogWarningFormat(string format, params object[] args)
        {
            LogWarning(string.Format(format, args));
        }

        public static void LogError(object message)
        {
            Application.Log(LogType.Error, Convert.ToString(message), string.Empty);
        }

        public static void LogError(object message, Object context)
        {
            LogError(message);
        }

        public static void LogErrorFormat(string format, params object[] args)
        {
            LogError(string.Format(format, args));
        }

        public static void LogException(Exception exception)
        {
            Application.Log(LogType.Exception, exception.GetType().Name + ": " + exception.Message, exception.StackTrace ?? string.Empty);
        }

        public static void LogException(Exception exception, Object context)
        {
            LogException(exception);
        }

        public static void Assert(bool condition)
        {
            if (!condition)
            {
                Application.Log(LogType.Assert, "Assertion failed", string.Empty);
            }
        }

        public static void Assert(bool condition, object message)
        {
            if (!condition)
            {
                Application.Log(LogType.Assert, Convert.ToString(message), string.Empty);
            }
        }

        public static void DrawLine(Vector3 start, Vector3 end)
        {
        }

        public static void DrawLine(Vector3 start, Vector3 end, Color color)
        {
        }

        public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration)
        {
        }

        public static void DrawRay(Vector3 start, Vector3 direction)
        {
        }

        public static void DrawRay(Vector3 start, Vector3 direction, Color color)
        {
        }

        public static void Break()
        {
        }
    }
}
