using TORBEBEX.ApplicationLogger;
using TORBEBEX.Core.BOL.Entities;

namespace TORBEBEX.Core.DAL
{
    public class ScansRepository
    {
        internal readonly JsonTable<Scan> Table = new JsonTable<Scan>("Scans");

        public long Create(Scan scan)
        {
            TorbebexLogger.GetLogger.Debug("Method: Scans.Create - Started/Finished");
            return Table.Create(scan);
        }
    }
}
