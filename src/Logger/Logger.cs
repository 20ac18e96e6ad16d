/*
 * Wraps log4net in two ways: static methods write through one logger named after this class, and
 * an instance writes errors through a logger named after the type it was built with. Every static
 * level method funnels into Log, whose switch picks the log4net call.
 */
using System;
using log4net;

namespace CALRIRIX.GeneralFunctionLibrary.Logger
{
    /// <summary>
    /// Writes through log4net. The library configures no appender: its host does.
    /// </summary>
    public class Logger
    {
        private static readonly ILog _log = LogManager.GetLogger(typeof(Logger));

        private readonly ILog _typeLog;

        public Logger(Type type)
        {
            _typeLog = LogManager.GetLogger(type);
        }

        public void Error(string message, Exception exception)
        {
            _typeLog.Error(message, exception);
        }

        public static void Log(LogLevel level, string message)
        {
            // Passes a null exception, so the entry carries only the message.
            Log(level, message, null);
        }

        public static void Log(LogLevel level, string message, Exception exception)
        {
            // Critical maps to Fatal, and a LogLevel value not listed in this switch writes
            // nothing.
            switch (level)
            {
                case LogLevel.Critical:
                    _log.Fatal(message, exception);
                    break;
                case LogLevel.Error:
                    _log.Error(message, exception);
                    break;
                case LogLevel.Debug:
                    _log.Debug(message, exception);
                    break;
                case LogLevel.Info:
                    _log.Info(message, exception);
                    break;
            }
        }

        public static void LogError(string message, Exception exception)
        {
            Log(LogLevel.Error, message, exception);
        }

        public static void LogDebug(string message)
        {
            Log(LogLevel.Debug, message, null);
        }

        public static void LogDebug(string message, Exception exception)
        {
            Log(LogLevel.Debug, message, exception);
        }

        public static void LogCritical(string message, Exception exception)
        {
            Log(LogLevel.Critical, message, exception);
        }

        public static bool IsDebugEnabled()
        {
            // Reports the static logger's debug level only; the per-type loggers of instances may
            // be set differently.
            return _log.IsDebugEnabled;
        }
    }
}
