using TORBEBEX.ApplicationLogger;
using TORBEBEX.Core.BOL.Entities;

namespace TORBEBEX.Core.DAL
{
    public class DomainsRepository
    {
        internal readonly JsonTable<Domain> Table = new JsonTable<Domain>("Domains");

        public long Create(Domain domain)
        {
            TorbebexLogger.GetLogger.Debug("Method: Domains.Create - Started/Finished");
            return Table.Create(domain);
        }
    }
}
