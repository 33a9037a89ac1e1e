/*
 * Wraps log4net's ILog so that a message is formatted only after its level check passes, and
 * always with the invariant culture, so log text does not change with the thread's culture. ILog
 * has no trace members of its own, so the trace methods go through log.Logger.Log at Level.Trace.
 * The Fast variants check the level first and then delegate.
 */
namespace At.Soldera.Sms2.Shared.Base
{
    using System;
    using System.Globalization;
    using log4net;
    using log4net.Core;

    /// <summary>
    /// Extension methods on log4net's <see cref="ILog"/>. The "Fast" methods format the message
    /// only when the level is enabled.
    /// </summary>
    public static class LogExtensions
    {
        /// <summary>
        /// Passed to Logger.Log as the stack boundary type, so log4net's caller location points at
        /// the code that called these extensions, not at this class.
        /// </summary>
        private static readonly Type DeclaringType = typeof(LogExtensions);

        public static void DebugFormatFast(this ILog log, string format, params object[] args)
        {
            if (log.IsDebugEnabled)
            {
                log.DebugFormat(CultureInfo.InvariantCulture, format, args);
            }
        }

        public static void WarnFormatFast(this ILog log, string format, params object[] args)
        {
            if (log.IsWarnEnabled)
            {
                log.WarnFormat(CultureInfo.InvariantCulture, format, args);
            }
        }

        public static void TraceFormatFast(this ILog log, string format, params object[] args)
        {
            if (log.Logger.IsEnabledFor(Level.Trace))
            {
                // The level check above keeps TraceFormat's string.Format from running when trace
                // is off.
                log.TraceFormat(format, args);
            }
        }

        public static void TraceFormat(this ILog log, string format, params object[] args)
        {
            // Formats eagerly, even when trace is disabled; callers on hot paths should use
            // TraceFormatFast instead.
            log.Logger.Log(DeclaringType, Level.Trace, string.Format(CultureInfo.InvariantCulture, format, args), null);
        }

        public static void TraceFast(this ILog log, string message)
        {
            if (log.Logger.IsEnabledFor(Level.Trace))
            {
                log.Logger.Log(DeclaringType, Level.Trace, message, null);
            }
        }
    }
}
