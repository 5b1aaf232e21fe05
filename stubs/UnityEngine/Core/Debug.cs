// Engine stand-in: UnityEngine.Debug, printing to the console (or where Host sends it).
using System;
using System.IO;

namespace UnityEngine
{
    public static class Debug
    {
        internal static TextWriter s_Out = Console.Out;
        private static readonly object s_Lock = new object();

        internal static void Write(LogType type, string text, string stackTrace)
        {
            lock (s_Lock)
            {
                if (s_Out != null)
                    s_Out.WriteLine("[" + type + "] " + text);
            }
            Application.RaiseLog(text, stackTrace, type);
        }

        public static void Log(object message)
        {
            Write(LogType.Log, message == null ? "Null" : message.ToString(), string.Empty);
        }

        public static void LogError(object message)
        {
            Write(LogType.Error, message == null ? "Null" : message.ToString(), Environment.StackTrace);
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
    }
}
