using System;
using System.IO;
using TORBEBEX.ApplicationLogger;
using TORBEBEX.ApplicationLogger.NLogRepository;
using TORBEBEX.LayoutRootModule;
using TORBEBEX.LayoutRootModule.Services;
using Xunit;

namespace TORBEBEX.Tests
{
    public class LoggerTests
    {
        [Fact]
        public void GetLogger_BuildsOneRepositoryFromTheLoggerLevelSetting()
        {
            // A property that builds its repository once and returns it on every read.
            var logger = TorbebexLogger.GetLogger;

            Assert.NotNull(logger);
            Assert.Same(logger, TorbebexLogger.GetLogger);
            // With the test project's setting, Info and Fatal are on and Debug is off.
            Assert.True(logger.IsInfoEnabled);
            Assert.True(logger.IsFatalEnabled);
            Assert.False(logger.IsDebugEnabled);
            logger.Info("logger test {0}", 1);
        }

        [Fact]
        public void WithoutTheLoggerLevelSetting_EveryLevelIsOff_AndTheCodeThatLogsStillRuns()
        {
            // A config with no settings at all, so the Logger_Level setting is missing.
            var config = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".config");
            File.WriteAllText(config, "<configuration />");
            // A separate domain, because GetLogger is built once per domain and this one already
            // built it from its own setting.
            var domain = AppDomain.CreateDomain("without Logger_Level", null, new AppDomainSetup
            {
                ApplicationBase = AppDomain.CurrentDomain.BaseDirectory,
                ConfigurationFile = config
            });
            try
            {
                domain.DoCallBack(RunWithoutTheSetting);
            }
            finally
            {
                // Unloaded whether or not the callback threw.
                AppDomain.Unload(domain);
                File.Delete(config);
            }
        }

        // Runs in the domain without the setting; an exception fails the test.
        private static void RunWithoutTheSetting()
        {
            if (TorbebexLogger.GetLogger.IsFatalEnabled) throw new InvalidOperationException("A level is on.");
            // These two constructors run code that logs. They must not throw when every level is
            // off.
            new CredentialEntity();
            new Module(null);
        }

        [Fact]
        public void LevelEnablesItselfAndTheLessVerboseOnes()
        {
            // Warn turns on itself and the less verbose Error and Fatal, nothing more verbose.
            var logger = new ApplicationLogRepository(ApplicationLogType.Warn);
            Assert.True(logger.IsFatalEnabled && logger.IsErrorEnabled && logger.IsWarnEnabled);
            Assert.False(logger.IsInfoEnabled || logger.IsDebugEnabled || logger.IsTraceEnabled);

            logger.SetLoggerLevel(ApplicationLogType.Trace);
            Assert.True(logger.IsTraceEnabled && logger.IsDebugEnabled && logger.IsFatalEnabled);

            // None turns every level off, Fatal included.
            logger.SetLoggerLevel(ApplicationLogType.None);
            Assert.False(logger.IsFatalEnabled || logger.IsErrorEnabled || logger.IsTraceEnabled);
        }
    }
}
