// Stand-in for Unity's Debug and logging: Log to standard output, LogWarning/LogError/LogException to standard error.
using System;

namespace UnityEngine
{
    public enum LogType
    {
        Error,
        Assert,
        Warning,
        Log,
        Exception
    }

    public interface ILogHandler
    {
        void LogFormat(LogType logType, Object context, string format, params object[] args);
        void LogException(Exception exception, Object context);
    }

    public interface ILogger
    {
        bool logEnabled { get; set; }
        void Log(object message);
    }

    public class Logger : ILogger
    {
        public Logger(ILogHandler logHandler)
        {
            this.logHandler = logHandler;
        }

        public ILogHandler logHandler { get; set; }

        public bool logEnabled { get; set; } = true;

        public void Log(object message)
        {
            if (logEnabled)
            {
                logHandler.LogFormat(LogType.Log, null, "{0}", message ?? "Null");
            }
        }

        public void Log(string tag, object message)
        {
            if (logEnabled)
            {
                logHandler.LogFormat(LogType.Log, null, "{0}: {1}", tag, message ?? "Null");
            }
        }
    }

    internal sealed class DebugLogHandler : ILogHandler
    {
        public void LogFormat(LogType logType, Object context, string format, params object[] args)
        {
            Debug.Write(logType, string.Format(format, args));
        }

        public void LogException(Exception exception, Object context)
        {
            Debug.Write(LogType.Exception, exception);
        }
    }

    public static class Debug
    {
        private static readonly ILogger DefaultLogger = new Logger(new DebugLogHandler());

        public static ILogger logger
        {
            get { return DefaultLogger; }
        }

        internal static void Write(LogType type, object message)
        {
            var text = message == null ? "Null" : message.ToString();
            var writer = type == LogType.Log ? Console.Out : Console.Error;
            writer.WriteLine(type == LogType.Log ? text : type + ": " + text);
            Application.RaiseLog(text, type == LogType.Exception ? Environment.StackTrace : "", type);
        }

        public static void Log(object message)
        {
            if (DefaultLogger.logEnabled)
            {
                Write(LogType.Log, message);
            }
        }

        /// <summary>
        /// The context argument is ignored here. Unity ties the console entry to that object.
        /// </summary>
        public static void Log(object message, Object context)
        {
            Log(message);
        }

        public static void LogFormat(string format, params object[] args)
        {
            Log(string.Format(format, args));
        }

        /// <summary>
        /// LogWarning, LogError, LogException and Assert skip the logEnabled check that Log makes.
        /// In Unity, turning the logger off silences these calls too.
        /// </summary>
        public static void LogWarning(object message)
        {
            Write(LogType.Warning, message);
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
            Write(LogType.Error, message);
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
            Write(LogType.Exception, exception);
        }

        public static void LogException(Exception exception, Object context)
        {
            LogException(exception);
        }

        public static void Assert(bool condition)
        {
            if (!condition)
            {
                Write(LogType.Assert, "Assertion failed");
            }
        }

        public static void Assert(bool condition, object message)
        {
            if (!condition)
            {
                Write(LogType.Assert, message);
            }
        }
    }

    public class UnityException : Exception
    {
        public UnityException(string message) : base(message)
        {
        }
    }

    public class MissingReferenceException : Exception
    {
        public MissingReferenceException(string message) : base(message)
        {
        }
    }
}
