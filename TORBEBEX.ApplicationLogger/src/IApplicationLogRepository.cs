/*
 * Declares the seven log levels and the contract for a logger that filters messages by them. The
 * numbers run from Fatal (1, most severe) to Trace (6, most verbose), with None at 0, and
 * ApplicationLogRepository treats a chosen level as enabling itself and every level with a smaller
 * non-zero number. Each of the six severities offers the same three overloads: an exception alone,
 * a format string with arguments, or both. SetLoggerLevel moves the threshold after construction.
 */
using System;
using System.Runtime.CompilerServices;

namespace TORBEBEX.ApplicationLogger
{
    /// <summary>
    /// The order of the values matters, because a level also enables every more severe level: Info
    /// (4) turns on Fatal, Error, Warn and Info, but not Debug or Trace.
    /// </summary>
    public enum ApplicationLogType
    {
        /// <summary>
        /// None is the enum default, so an unset or unparsed level lands here and every Is*Enabled
        /// check reports false.
        /// </summary>
        None = 0,
        Fatal = 1,
        Error = 2,
        Warn = 3,
        Info = 4,
        Debug = 5,
        Trace = 6
    }

    /// <summary>
    /// This is the logging surface that callers receive from TorbebexLogger.GetLogger. Each method
    /// only writes when the matching Is*Enabled property is true.
    /// </summary>
    public interface IApplicationLogRepository
    {
        #region Public Properties
        bool IsDebugEnabled { get; }

        bool IsErrorEnabled { get; }

        bool IsFatalEnabled { get; }

        bool IsInfoEnabled { get; }

        bool IsTraceEnabled { get; }

        bool IsWarnEnabled { get; }
        #endregion

        #region Public Methods
        /// <summary>
        /// Replaces the threshold on the instance it is called on; TorbebexLogger hands every
        /// caller one shared instance, so the change is seen by all of them.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        void SetLoggerLevel(ApplicationLogType applicationLogType);

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        void Debug(Exception exception);

        /// <summary>
        /// The args are passed on unformatted and the logging library fills the placeholders, so no
        /// message string is built for a call that is filtered out.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        void Debug(string format, params object[] args);

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        void Debug(Exception exception, string format, params object[] args);

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        void Error(Exception exception);

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        void Error(string format, params object[] args);

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        void Error(Exception exception, string format, params object[] args);

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        void Fatal(Exception exception);

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        void Fatal(string format, params object[] args);

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        void Fatal(Exception exception, string format, params object[] args);

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        void Info(Exception exception);

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        void Info(string format, params object[] args);

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        void Info(Exception exception, string format, params object[] args);

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        void Trace(Exception exception);

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        void Trace(string format, params object[] args);

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        void Trace(Exception exception, string format, params object[] args);

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        void Warn(Exception exception);

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        void Warn(string format, params object[] args);

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        void Warn(Exception exception, string format, params object[] args);
        #endregion
    }
}
