// Stand-in for UnityEngine.Debug and UnityEngine.LogType (Unity engine, not served by any registry): writes
// each message to the console (warnings and errors with a prefix) and raises Application.logMessageReceived.
using System;
using System.Diagnostics;

namespace UnityEngine
{
    public enum LogType
    {
        Error = 0,
        Assert = 1,
        Warning = 2,
        Log = 3,
        Exception = 4
    }

    public class Debug
    {
        private static readonly object s_Lock = new object();

        /// <summary>
        /// Always true here, whereas Unity reports true only in the editor and in development
        /// builds and false in release players.
        /// </summary>
        public static bool isDebugBuild { get { return true; } }

        internal static void Write(LogType type, string message, string stackTrace)
        {
            string prefix;
            switch (type)
            {
                case LogType.Warning: prefix = "[Warning] "; break;
                case LogType.Error: prefix = "[Error] "; break;
                case LogType.Assert: prefix = "[Assert] "; break;
                case LogType.Exception: prefix = "[Exception] "; break;
                default: prefix = string.Empty; break;
            }
            lock (s_Lock)
            {
                Console.Out.WriteLine(prefix + message);
                if (type == LogType.Exception)
                    Console.Out.WriteLine(stackTrace);
            }
            Application.RaiseLogMessage(message, stackTrace, type);
        }

        private static string Text(object message)
        {
            return message == null ? "Null" : message.ToString();
        }

        private static string Trace()
        {
            return new StackTrace(2, false).ToString();
        }

        public static void Log(object message) { Write(LogType.Log, Text(message), string.Empty); }

        /// <summary>
        /// The context object is ignored by every overload that takes one, while Unity uses it to
        /// highlight that object in the editor's console.
        /// </summary>
        public static void Log(object message, Object context) { Write(LogType.Log, Text(message), string.Empty); }

        public static void LogFormat(string format, params object[] args) { Write(LogType.Log, string.Format(format, args), string.Empty); }

        public static void LogFormat(Object context, string format, params object[] args) { Write(LogType.Log, string.Format(format, args), string.Empty); }

        public static void LogWarning(object message) { Write(LogType.Warning, Text(message), string.Empty); }

        public static void LogWarning(object message, Object context) { Write(LogType.Warning, Text(message), string.Empty); }

        public static void LogWarningFormat(string format, params object[] args) { Write(LogType.Warning, string.Format(format, args), string.Empty); }

        public static void LogWarningFormat(Object context, string format, params object[] args) { Write(LogType.Warning, string.Format(format, args), string.Empty); }

        public static void LogError(object message) { Write(LogType.Error, Text(message), Trace()); }

        public static void LogError(object message, Object context) { Write(LogType.Error, Text(message), Trace()); }

        public static void LogErrorFormat(string format, params object[] args) { Write(LogType.Error, string.Format(format, args), Trace()); }

        public static void LogErrorFormat(Object context, string format, params object[] args) { Write(LogType.Error, string.Format(format, args), Trace()); }

        public static void LogException(Exception exception) { LogException(exception, null); }

        public static void LogException(Exception exception, Object context)
        {
            if (exception == null)
                return;
            Write(LogType.Exception, exception.GetType().Name + ": " + exception.Message, exception.ToString());
        }

        public static void Assert(bool condition)
        {
            if (!condition)
                Write(LogType.Assert, "Assertion failed", Trace());
        }

        public static void Assert(bool condition, object message)
        {
            if (!condition)
                Write(LogType.Assert, Text(message), Trace());
        }
    }
}
