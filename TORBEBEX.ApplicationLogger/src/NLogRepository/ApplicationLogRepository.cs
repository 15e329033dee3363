/*
 * Implements the logging contract on top of NLog by keeping its own level threshold and forwarding
 * each call to an NLog logger only when that threshold allows it. The threshold field is set by a
 * constructor or SetLoggerLevel and read by the six Is*Enabled properties. Each of the eighteen
 * write methods checks its matching property first and otherwise returns silently. A call that
 * passes goes to the NLog logger built in the parameterized constructor, where NLog's own
 * configured rules and targets decide what is actually written.
 */
using System;
using System.Runtime.CompilerServices;
using NLog;

namespace TORBEBEX.ApplicationLogger.NLogRepository
{
    /// <summary>
    /// Inherits from NLog's Logger, yet all output in this class goes through the _logger field
    /// rather than through inherited members.
    /// </summary>
    public class ApplicationLogRepository : Logger, IApplicationLogRepository
    {
        /// <summary>
        /// Current threshold; until assigned it holds the default None (0), which disables every
        /// level.
        /// </summary>
        private ApplicationLogType _applicationLogType;
        /// <summary>
        /// Created with LogManager.GetCurrentClassLogger inside this class's constructor, so NLog
        /// names it after ApplicationLogRepository; messages therefore appear under this class's
        /// name rather than the caller's.
        /// </summary>
        private readonly Logger _logger;
        #region Public Properties
        public bool IsDebugEnabled
        {
            get
            {
                return _applicationLogType.Equals(ApplicationLogType.Debug) ||
                       _applicationLogType.Equals(ApplicationLogType.Trace);
            }
        }

        public bool IsErrorEnabled
        {
            get
            {
                // Each property lists its own level and every more verbose one, so a threshold
                // enables everything at or above its severity: with Warn (3), Error and Fatal are
                // on while Info, Debug and Trace are off.
                return _applicationLogType.Equals(ApplicationLogType.Error) ||
                       _applicationLogType.Equals(ApplicationLogType.Warn) ||
                       _applicationLogType.Equals(ApplicationLogType.Info) ||
                       _applicationLogType.Equals(ApplicationLogType.Debug) ||
                       _applicationLogType.Equals(ApplicationLogType.Trace);
            }
        }

        public bool IsFatalEnabled
        {
            get
            {
                // Fatal is enabled by every named level except None; a value outside 0 to 6, such
                // as one parsed from "9", matches no branch here or in the other properties and so
                // turns all output off.
                return _applicationLogType.Equals(ApplicationLogType.Fatal) ||
                       _applicationLogType.Equals(ApplicationLogType.Error) ||
                       _applicationLogType.Equals(ApplicationLogType.Warn) ||
                       _applicationLogType.Equals(ApplicationLogType.Info) ||
                       _applicationLogType.Equals(ApplicationLogType.Debug) ||
                       _applicationLogType.Equals(ApplicationLogType.Trace);
            }
        }

        public bool IsInfoEnabled
        {
            get
            {
                return _applicationLogType.Equals(ApplicationLogType.Info) ||
                       _applicationLogType.Equals(ApplicationLogType.Debug) ||
                       _applicationLogType.Equals(ApplicationLogType.Trace);
            }
        }

        public bool IsTraceEnabled
        {
            get { return _applicationLogType.Equals(ApplicationLogType.Trace); }
        }

        public bool IsWarnEnabled
        {
            get
            {
                return _applicationLogType.Equals(ApplicationLogType.Warn) ||
                       _applicationLogType.Equals(ApplicationLogType.Info) ||
                       _applicationLogType.Equals(ApplicationLogType.Debug) ||
                       _applicationLogType.Equals(ApplicationLogType.Trace);
            }
        }
        #endregion

        /// <summary>
        /// Leaves the threshold at its default None and creates no NLog logger, so every write
        /// method returns at its level check.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public ApplicationLogRepository()
        {
        }

        /// <summary>
        /// The only constructor that creates the NLog logger; TorbebexLogger calls it with the
        /// level read from configuration, or with None.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public ApplicationLogRepository(ApplicationLogType applicationLogType)
        {
            _applicationLogType = applicationLogType;
            _logger = LogManager.GetCurrentClassLogger();
        }

        #region Public Methods
        /// <summary>
        /// Takes effect on the next write, since each write method rereads the field through its
        /// Is*Enabled property instead of caching the result.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public void SetLoggerLevel(ApplicationLogType applicationLogType)
        {
            _applicationLogType = applicationLogType;
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public void Debug(Exception exception)
        {
            if (!IsDebugEnabled)
            {
                return;
            }
            // Uses NLog's generic single-value overload, so the exception is rendered as the
            // message text and, unlike the three-argument overload, is not attached as the event's
            // exception.
            _logger.Debug<Exception>(exception);
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public void Debug(string format, params object[] args)
        {
            if (!IsDebugEnabled)
            {
                return;
            }
            // format and args reach NLog unchanged and NLog fills the placeholders when it writes,
            // so nothing is formatted when the check above returns first.
            _logger.Debug(format, args);
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public void Debug(Exception exception, string format, params object[] args)
        {
            if (!IsDebugEnabled)
            {
                return;
            }
            // Passes the exception as NLog's exception argument, so layouts that render exception
            // details can show its type and stack trace next to the formatted message.
            _logger.Debug(exception, format, args);
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public void Error(Exception exception)
        {
            if (!IsErrorEnabled)
            {
                return;
            }
            _logger.Error<Exception>(exception);
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public void Error(string format, params object[] args)
        {
            if (!IsErrorEnabled)
            {
                return;
            }
            _logger.Error(format, args);
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public void Error(Exception exception, string format, params object[] args)
        {
            if (!IsErrorEnabled)
            {
                return;
            }
            _logger.Error(exception, format, args);
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public void Fatal(Exception exception)
        {
            if (!IsFatalEnabled)
            {
                return;
            }
            // Fatal has the widest check, so these calls are dropped only when the threshold is
            // None or outside the named levels.
            _logger.Fatal<Exception>(exception);
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public void Fatal(string format, params object[] args)
        {
            if (!IsFatalEnabled)
            {
                return;
            }
            _logger.Fatal(format, args);
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public void Fatal(Exception exception, string format, params object[] args)
        {
            if (!IsFatalEnabled)
            {
                return;
            }
            _logger.Fatal(exception, format, args);
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public void Info(Exception exception)
        {
            if (!IsInfoEnabled)
            {
                return;
            }
            _logger.Info<Exception>(exception);
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public void Info(string format, params object[] args)
        {
            if (!IsInfoEnabled)
            {
                return;
            }
            _logger.Info(format, args);
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public void Info(Exception exception, string format, params object[] args)
        {
            if (!IsInfoEnabled)
            {
                return;
            }
            _logger.Info(exception, format, args);
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public void Trace(Exception exception)
        {
            if (!IsTraceEnabled)
            {
                return;
            }
            _logger.Trace<Exception>(exception);
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public void Trace(string format, params object[] args)
        {
            if (!IsTraceEnabled)
            {
                return;
            }
            _logger.Trace(format, args);
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public void Trace(Exception exception, string format, params object[] args)
        {
            if (!IsTraceEnabled)
            {
                return;
            }
            _logger.Trace(exception, format, args);
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public void Warn(Exception exception)
        {
            if (!IsWarnEnabled)
            {
                return;
            }
            // Warn calls pass for Warn, Info, Debug and Trace thresholds and are dropped for Fatal
            // and Error.
            _logger.Warn<Exception>(exception);
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public void Warn(string format, params object[] args)
        {
            if (!IsWarnEnabled)
            {
                return;
            }
            _logger.Warn(format, args);
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public void Warn(Exception exception, string format, params object[] args)
        {
            if (!IsWarnEnabled)
            {
                return;
            }
            _logger.Warn(exception, format, args);
        }
        #endregion
    }
}
