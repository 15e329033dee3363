/*
 * Lazily creates one shared logger for the whole process and returns that same instance to every
 * caller. The first access reads the Logger_Level app setting once, so later edits to that setting
 * do not change the cached instance.
 */
using System;
using TORBEBEX.ApplicationLogger.NLogRepository;

using System.Configuration;

namespace TORBEBEX.ApplicationLogger
{
    public static class TorbebexLogger
    {
        private static IApplicationLogRepository _logger;
        private static readonly object syncObj = new object();

        public static IApplicationLogRepository GetLogger
        {
            get
            {
                // The lock makes concurrent first calls build a single instance; it is taken on
                // every access, not only the first.
                lock (syncObj)
                {
                    // While the setting is missing or blank the logger is built with every level
                    // disabled, as for a level that does not parse, so callers never get null.
                    if (_logger == null)
                    {
                        const string TORBEBEXLoggerLevelKey = "Logger_Level";
                        if (!string.IsNullOrWhiteSpace(ConfigurationManager.AppSettings[TORBEBEXLoggerLevelKey]))
                        {
                            string loggerLevel = ConfigurationManager.AppSettings[TORBEBEXLoggerLevelKey];

                            ApplicationLogType applicationLogType;
                            // This overload is case-sensitive and also accepts numbers: "Info" and
                            // "4" both give Info, while "info" fails and leaves None.
                            Enum.TryParse(loggerLevel, out applicationLogType);

                            _logger = new ApplicationLogRepository(applicationLogType);
                        }
                        else
                        {
                            _logger = new ApplicationLogRepository(ApplicationLogType.None);
                        }
                    }
                    return _logger;
                }
            }
        }
    }
}
