// Stand-in for Enterprise Library Logging's Microsoft.Practices.EnterpriseLibrary.Logging: LogWriter
// and TraceManager built on a LogWriter.
namespace Microsoft.Practices.EnterpriseLibrary.Logging
{
    /// <summary>
    /// The log writer that a TraceManager is built on.
    /// </summary>
    public class LogWriter
    {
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
