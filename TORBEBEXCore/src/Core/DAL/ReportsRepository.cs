using TORBEBEX.ApplicationLogger;
using TORBEBEX.Core.BOL.Entities;

namespace TORBEBEX.Core.DAL
{
    public class ReportsRepository
    {
        internal readonly JsonTable<Report> Table = new JsonTable<Report>("Reports");

        public long Create(Report report)
        {
            TorbebexLogger.GetLogger.Debug("Method: Reports.Create - Started/Finished");
            return Table.Create(report);
        }
    }
}
