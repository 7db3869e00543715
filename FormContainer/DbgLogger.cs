/*
 * Routes diagnostic messages through one static log context that callers install with
 * SetLogContext; each level method passes the caller name and text to that context's LogDebugMsg
 * with a fixed level constant.
 */
namespace FormContainer
{
    /// <summary>
    /// Static wrapper that forwards every message to one shared log context, on LogFrmWork's
    /// LOG_LEVEL scale: fatal and error 0, warning 1, info 2; lower numbers are more severe.
    /// </summary>
    internal class DbgLogger
    {
        private const int LogLevelFatal = (int)LogFrmWork.LOG_LEVEL.LOG_LEVEL_ERROR;
        private const int LogLevelError = (int)LogFrmWork.LOG_LEVEL.LOG_LEVEL_ERROR;
        private const int LogLevelWarning = (int)LogFrmWork.LOG_LEVEL.LOG_LEVEL_WARNING;
        private const int LogLevelInfo = (int)LogFrmWork.LOG_LEVEL.LOG_LEVEL_INFO;

        /// <summary>
        /// Shared by every method and null until SetLogContext runs, so any logging, GetLogFile or
        /// IsLogInitiated call made before then throws a NullReferenceException.
        /// </summary>
        private static LogFrmWork.ILogContext logger;

        /// <summary>
        /// Replaces any earlier context, so from then on messages from all callers go only to the
        /// new one.
        /// </summary>
        public static void SetLogContext(LogFrmWork.ILogContext logContext)
        {
            logger = logContext;
        }

        /// <summary>
        /// Writes an info-level "Entered" message under the given function name; LogExit writes the
        /// matching "Exited" message, so a pair brackets one call in the log.
        /// </summary>
        public static void LogEntry(string function)
        {
            LogInfo(function, "Entered");
        }

        public static void LogExit(string function)
        {
            LogInfo(function, "Exited");
        }

        public static void LogInfo(string who, string msg)
        {
            // The flags are always LOG_NOFLAGS, for every level.
            logger.LogDebugMsg((int)LogFrmWork.LOG_FLAG.LOG_NOFLAGS, LogLevelInfo, who, msg);
        }

        public static void LogWarning(string who, string msg)
        {
            logger.LogDebugMsg((int)LogFrmWork.LOG_FLAG.LOG_NOFLAGS, LogLevelWarning, who, msg);
        }
        public static void LogError(string who, string msg)
        {
            logger.LogDebugMsg((int)LogFrmWork.LOG_FLAG.LOG_NOFLAGS, LogLevelError, who, msg);
        }

        public static void LogFatalError(string who, string msg)
        {
            logger.LogDebugMsg((int)LogFrmWork.LOG_FLAG.LOG_NOFLAGS, LogLevelFatal, who, msg);
        }

        public static string GetLogFile()
        {
            return logger.GetLogFile();
        }

        /// <summary>
        /// Answers from the installed context; with no context installed this throws instead of
        /// returning false.
        /// </summary>
        public static bool IsLogInitiated()
        {
            return (logger.IsLogInitiated());
        }
    }
}
