// Engine stand-in: UnityEngine.Debug, printing to the console (or where Host sends it).
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public static class Debug
    {
        internal static TextWriter s_Out = Console.Out;
        internal static readonly List<string> s_Errors = new List<string>();
        private static readonly object s_Lock = new object();

        public static bool isDebugBuild
        {
            get { return true; }
        }

        internal static void Write(LogType type, string text, string stackTrace)
        {
            lock (s_Lock)
            {
                if (type == LogType.Error || type == LogType.Exception || type == LogType.Assert)
                    s_Errors.Add(text);
                if (s_Out != null)
                    s_Out.WriteLine("[" + type + "] " + text);
            }
            Application.RaiseLog(text, stackTrace, type);
        }

        public static void Log(object message)
        {
            Write(LogType.Log, message == null ? "Null" : message.ToString(), string.Empty);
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
            Write(LogType.Warning, message == null ? "Null" : message.ToString(), string.Empty);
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
            Write(LogType.Error, message == null ? "Null" : message.ToString(), Environment.StackTrace);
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
            Write(LogType.Exception, exception.GetType().Name + ": " + exception.Message, exception.StackTrace ?? string.Empty);
            lock (s_Lock)
            {
                if (s_Out != null)
                    s_Out.WriteLine(exception.ToString());
            }
        }

        public static void LogException(Exception exception, Object context)
        {
            LogException(exception);
        }

        public static void Assert(bool condition)
        {
            if (!condition)
                Write(LogType.Assert, "Assertion failed", Environment.StackTrace);
        }

        public static void Assert(bool condition, object message)
        {
            if (!condition)
                Write(LogType.Assert, "Assertion failed: " + message, Environment.StackTrace);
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

        public static void DrawRay(Vector3 start, Vector3 dir)
        {
        }

        public static void DrawRay(Vector3 start, Vector3 dir, Color color)
        {
        }

        public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration)
        {
        }

        public static void Break()
        {
        }
    }
}
