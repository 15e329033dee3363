using Microsoft.Practices.Prism.Logging;
using TORBEBEX.ApplicationLogger;

namespace TORBEBEX.Core.BOL.Logger.Repositories.EnterpriseLibraryRepository
{
    /// <summary>
    /// Prism's logger: writes Prism's log calls to the application log, at the level that their
    /// category names.
    /// </summary>
    public class ElLoggerFacade : ILoggerFacade
    {
        public void Log(string message, Category category, Priority priority)
        {
            switch (category)
            {
                case Category.Warn:
                    TorbebexLogger.GetLogger.Warn("Prism: {0} (priority {1})", message, priority);
                    break;
                case Category.Info:
                    TorbebexLogger.GetLogger.Info("Prism: {0} (priority {1})", message, priority);
                    break;
                default:
                    TorbebexLogger.GetLogger.Debug("Prism: {0} (priority {1})", message, priority);
                    break;
            }
        }
    }
}
