// Working replacement for Unity's Debug and its logger: writes log lines to stdout and errors to stderr.
using System;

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

    public enum StackTraceLogType
    {
        None = 0,
        ScriptOnly = 1,
        Full = 2
    }

    public interface ILogger
    {
        bool logEnabled { get; set; }
        LogType filterLogType { get; set; }
        void Log(LogType logType, object message);
        void LogException(Exception exception);
    }

    public class Logger : ILogger
    {
        static readonly object writeLock = new object();

        public bool logEnabled { get; set; } = true;

        public LogType filterLogType { get; set; } = LogType.Log;

        /// <summary>
        /// Only the text is written, with a prefix for warnings and other types, and never with a
        /// stack trace; Unity's logger passes the message to a log handler, which adds the trace.
        /// </summary>
        public void Log(LogType logType, object message)
        {
            if (!logEnabled || (logType != LogType.Exception && logType > filterLogType))
            {
                return;
            }
            string text = message?.ToString() ?? "Null";
            lock (writeLock)
            {
                switch (logType)
                {
                    case LogType.Log:
                        Console.Out.WriteLine(text);
                        break;
                    case LogType.Warning:
                        Console.Out.WriteLine("Warning: " + text);
                        break;
                    default:
                        Console.Error.WriteLine(logType + ": " + text);
                        break;
                }
            }
        }

        public void LogException(Exception exception)
        {
            Log(LogType.Exception, exception);
        }
    }

    public static class Debug
    {
        public static ILogger unityLogger { get; } = new Logger();

        public static bool isDebugBuild
        {
            get
            {
                return true;
            }
        }

        public static void Log(object message)
        {
            unityLogger.Log(LogType.Log, message);
        }

        /// <summary>
        /// The context object is dropped here, unlike Unity, which uses it to link the log entry to
        /// that object.
        /// </summary>
        public static void Log(object message, Object context)
        {
            unityLogger.Log(LogType.Log, message);
        }

        public static void LogFormat(string format, params object[] args)
        {
            unityLogger.Log(LogType.Log, string.Format(format, args));
        }

        public static void LogWarning(object message)
        {
            unityLogger.Log(LogType.Warning, message);
        }

        public static void LogWarning(object message, Object context)
        {
            unityLogger.Log(LogType.Warning, message);
        }

        public static void LogError(object message)
        {
            unityLogger.Log(LogType.Error, message);
        }

        public static void LogError(object message, Object context)
        {
            unityLogger.Log(LogType.Error, message);
        }

        public static void LogException(Exception exception)
        {
            unityLogger.LogException(exception);
        }

        public static void LogException(Exception exception, Object context)
        {
            unityLogger.LogException(exception);
        }

        /// <summary>
        /// This stub draws nothing; in Unity the line is drawn in the editor's Scene view.
        /// </summary>
        public static void DrawLine(Vector3 start, Vector3 end, Color color)
        {
        }

        public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration)
        {
        }
    }
}
