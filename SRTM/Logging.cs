/*
 * Writes leveled, timestamped log lines through System.Diagnostics.Trace. The static constructor
 * adds a file listener when the LogFilePath app setting is present, creating its folder and
 * applying Settings.MaxLogSize as the size limit. The Instance getter creates one shared object
 * and re-reads the level from Settings on every access. Each format overload builds the text with
 * the invariant culture and forwards it to the matching object overload. That overload checks the
 * shared static level and then calls Write, which adds the time, thread id and a level tag. Every
 * public logging method is marked Conditional("TRACE"), so calls to it are dropped from callers
 * compiled without the TRACE symbol.
 */
using System;
using System.Diagnostics;
using System.Globalization;
using System.Threading;
#pragma warning disable 1591

namespace SRTM
{
    public class Logging
    {
        /// <summary>
        /// Shared static level that every object overload compares against; a message is written
        /// when its level is at or below this one. With Warning (2), Error (1) and Warning pass but
        /// Info (3) does not.
        /// </summary>
        static TraceLevel _loggingLevel;

        static Logging _instance;

        /// <summary>
        /// Runs once, before the first use of the type, so the listener is attached before any
        /// message can be written.
        /// </summary>
        static Logging()
        {
            try
            {
                // If the setting is missing or empty, no listener is added and messages go only to
                // listeners already registered with Trace.
                string traceFile = System.Configuration.ConfigurationManager.AppSettings["LogFilePath"];

                if (!string.IsNullOrEmpty(traceFile))
                {
                    // Environment references such as %TEMP% in the configured path are expanded
                    // first, so the folder check and creation use the real path.
                    traceFile = System.Environment.ExpandEnvironmentVariables(traceFile);
                    string folder = System.IO.Path.GetDirectoryName(traceFile);
                    // A bare file name has no folder part: the file is in the working folder.
                    if (!string.IsNullOrEmpty(folder) && !System.IO.Directory.Exists(folder))
                    {
                        System.IO.Directory.CreateDirectory(folder);
                    }
                    var listener = new BufferedTextWriterTraceListener(traceFile);
                    listener.MaxLogFileSize = SRTM.Settings.MaxLogSize;
                    Trace.Listeners.Add(listener);
                }
            }
            catch (Exception ex)
            {
                // The error is reported instead of rethrown, because an exception escaping a
                // static constructor would leave the whole type unusable.
                Trace.WriteLine("Failed to initialize logging. " + ex);
            }
        }

        public static Logging Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new Logging();
                }

                // The level is re-read on each access, so a changed setting takes effect at the
                // next Instance call and overrides any earlier SetTraceLevel call.
                try
                {
                    _loggingLevel = (TraceLevel)Settings.LoggingLevel;
                }
                catch
                {
                    // If reading the setting throws, the level falls back to Verbose and that
                    // value is saved, so later reads find a stored value.
                    _loggingLevel = TraceLevel.Verbose;
                    Settings.LoggingLevel = (int)_loggingLevel;
                    Settings.SaveSettings();
                }

                SetTraceLevel(_loggingLevel);

                return _instance;
            }
        }

        public void Flush()
        {
            if (Trace.Listeners == null) return;
            foreach (TraceListener listener in Trace.Listeners)
            {
                listener.Flush();
            }
        }

        [Conditional("TRACE")]
        public void Info(string context, string format, params object[] args)
        {
            try
            {
                // The message is formatted only when arguments are given, so text containing
                // braces, such as "a {b}", is logged as is instead of failing in string.Format.
                // Any exception is swallowed, so logging never throws to the caller.
                if (args.Length > 0)
                {
                    // The (object) cast selects the object overload; without it the call would
                    // bind back to this params overload.
                    Info(context, (object)string.Format(CultureInfo.InvariantCulture, format, args));
                }
                else
                {
                    Info(context, (object)format);
                }
            }
            catch { }
        }

        /// <summary>
        /// Follows the same pattern as the Info format overload, forwarding to the Error object
        /// overload.
        /// </summary>
        [Conditional("TRACE")]
        public void Error(string context, string format, params object[] args)
        {
            try
            {
                if (args.Length > 0)
                {
                    Error(context, (object)string.Format(CultureInfo.InvariantCulture, format, args));
                }
                else
                {
                    Error(context, (object)format);
                }
            }
            catch { }
        }

        [Conditional("TRACE")]
        public void Warning(string context, string format, params object[] args)
        {
            try
            {
                if (args.Length > 0)
                {
                    Warning(context, (object)string.Format(CultureInfo.InvariantCulture, format, args));
                }
                else
                {
                    Warning(context, (object)format);
                }
            }
            catch { }
        }

        [Conditional("TRACE")]
        public void Debug(string context, string format, params object[] args)
        {
            try
            {
                if (args.Length > 0)
                {
                    Debug(context, (object)string.Format(CultureInfo.InvariantCulture, format, args));
                }
                else
                {
                    Debug(context, (object)format);
                }
            }
            catch { }
        }

        [Conditional("TRACE")]
        public void Info(string context, object message)
        {
            // A null message is logged as empty text rather than throwing.
            string messageStr = message == null ? string.Empty : message.ToString();
            if (_loggingLevel >= TraceLevel.Info)
            {
                Write(TraceLevel.Info, context, messageStr);
            }
        }

        [Conditional("TRACE")]
        public void Error(string context, object message)
        {
            string messageStr = message == null ? string.Empty : message.ToString();
            if (_loggingLevel >= TraceLevel.Error)
            {
                Write(TraceLevel.Error, context, messageStr);
            }
        }

        [Conditional("TRACE")]
        public void Warning(string context, object message)
        {
            string messageStr = message == null ? string.Empty : message.ToString();
            if (_loggingLevel >= TraceLevel.Warning)
            {
                Write(TraceLevel.Warning, context, messageStr);
            }
        }

        [Conditional("TRACE")]
        public void Debug(string context, object message)
        {
            string messageStr = message == null ? string.Empty : message.ToString();
            // Debug messages map to Verbose, the highest level, so they are written only when the
            // level is Verbose.
            if (_loggingLevel >= TraceLevel.Verbose)
            {
                Write(TraceLevel.Verbose, context, messageStr);
            }
        }

        private Logging()
        {
        }

        /// <summary>
        /// Changes the shared level immediately, but the next Instance access replaces it with the
        /// value from Settings.
        /// </summary>
        public static void SetTraceLevel(TraceLevel level)
        {
            _loggingLevel = level;
        }

        private void Write(TraceLevel level, string context, string message)
        {
            string prefix;
            switch (level)
            {
                // Every tag is five characters wide, so the context and message columns line up
                // across lines.
                case TraceLevel.Error:
                    prefix = "ERROR";
                    break;
                case TraceLevel.Warning:
                    prefix = "WARN ";
                    break;
                case TraceLevel.Info:
                    prefix = "INFO ";
                    break;
                case TraceLevel.Verbose:
                    prefix = "DEBUG";
                    break;
                // The four callers each pass one of the levels listed above; the blank tag keeps
                // the width at five characters for any other value.
                default:
                    prefix = "     ";
                    break;
            }

            // The {1,2:0#} specifier pads the thread id to two digits, so id 7 is shown as "[07]".
            // The result looks like "<time> [07] WARN  ctx text", with DateTime.Now formatted in
            // the invariant culture.
            string logMsg = string.Format(CultureInfo.InvariantCulture, "{0} [{1,2:0#}] {2} {3} {4}",
                                          DateTime.Now, Thread.CurrentThread.ManagedThreadId, prefix, context, message);
            Trace.WriteLine(logMsg);
        }
    }
}
