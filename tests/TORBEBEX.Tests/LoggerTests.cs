using TORBEBEX.ApplicationLogger;
using TORBEBEX.ApplicationLogger.NLogRepository;
using Xunit;

namespace TORBEBEX.Tests
{
    public class LoggerTests
    {
        [Fact]
        public void GetLogger_BuildsOneRepositoryFromTheLoggerLevelSetting()
        {
            var logger = TorbebexLogger.GetLogger;

            Assert.NotNull(logger);
            Assert.Same(logger, TorbebexLogger.GetLogger);
            Assert.True(logger.IsInfoEnabled);
            Assert.True(logger.IsFatalEnabled);
            Assert.False(logger.IsDebugEnabled);
            logger.Info("logger test {0}", 1);
        }

        [Fact]
        public void LevelEnablesItselfAndTheLessVerboseOnes()
        {
            var logger = new ApplicationLogRepository(ApplicationLogType.Warn);
            Assert.True(logger.IsFatalEnabled && logger.IsErrorEnabled && logger.IsWarnEnabled);
            Assert.False(logger.IsInfoEnabled || logger.IsDebugEnabled || logger.IsTraceEnabled);

            logger.SetLoggerLevel(ApplicationLogType.Trace);
            Assert.True(logger.IsTraceEnabled && logger.IsDebugEnabled && logger.IsFatalEnabled);

            logger.SetLoggerLevel(ApplicationLogType.None);
            Assert.False(logger.IsFatalEnabled || logger.IsErrorEnabled || logger.IsTraceEnabled);
        }
    }
}
