using Microsoft.Practices.EnterpriseLibrary.Logging;

namespace TORBEBEX.Core.BOL.Logger.Repositories.EnterpriseLibraryRepository
{
    /// <summary>
    /// The log repository on Enterprise Library Logging: every instance exposes the process's
    /// one LogWriter.
    /// </summary>
    public class LoggerElRepository : ILogger
    {
        private static readonly LogWriter SharedLogWriter = new LogWriter();

        public LogWriter LogWriter => SharedLogWriter;
    }
}
