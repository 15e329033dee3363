// Stand-in for Enterprise Library Logging's Microsoft.Practices.EnterpriseLibrary.Logging: LogWriter,
// which writes through NLog, and TraceManager built on a LogWriter.
using NLog;

namespace Microsoft.Practices.EnterpriseLibrary.Logging
{
    /// <summary>
    /// Writes log messages; the category names the NLog logger that receives them.
    /// </summary>
    public class LogWriter
    {
        public void Write(object message, string category = "General")
        {
            LogManager.GetLogger(category).Info(message);
        }
    }

    /// <summary>
    /// Traces operations through the LogWriter it is given.
    /// </summary>
    public class TraceManager
    {
        private readonly LogWriter _logWriter;

        public TraceManager(LogWriter logWriter)
        {
            _logWriter = logWriter;
        }
    }
}
