namespace SentryVmVMwareDataCollector
{
    /// <summary>
    /// Log verbosity of a message, on log's scale: a message is written when its level is at most
    /// the log level (log.INFO by default).
    /// </summary>
    internal static class LV
    {
        internal const int TIP_TOP = log.ERROR;
        internal const int WARNING = log.WARN;
        internal const int INFO = log.INFO;
        internal const int VERY_NOISY = log.APPINFO;
        internal const int DATA_NOISE = log.VINFO;
    }

    /// <summary>
    /// The operation a message belongs to: log's error code, whose messages are throttled per thread.
    /// </summary>
    internal static class OP
    {
        internal const int THRDCOLL = log.ErrorCode1;
        internal const int COLLDATA = log.ErrorCode2;
        internal const int NODATA = log.ErrorCode3;
        internal const int VMDATA = log.ErrorCode4;
        internal const int RESPOOL = log.ErrorCode5;
    }

    /// <summary>
    /// The kind of a message, on log's scale; UPDATE reaches the event log as information.
    /// </summary>
    internal static class MsgType
    {
        internal const int ERROR = log.ERROR;
        internal const int WARNING = log.WARN;
        internal const int INFO = log.INFO;
        internal const int UPDATE = log.APPINFO;
    }
}
