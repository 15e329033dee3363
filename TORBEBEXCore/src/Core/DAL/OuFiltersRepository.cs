using System.Collections.Generic;
using TORBEBEX.ApplicationLogger;
using TORBEBEX.Core.BOL.Entities;

namespace TORBEBEX.Core.DAL
{
    public class OuFiltersRepository
    {
        internal readonly JsonTable<OuFilter> Table = new JsonTable<OuFilter>("OuFilters");

        public List<OuFilter> ReadAll()
        {
            TorbebexLogger.GetLogger.Debug("Method: OuFilters.ReadAll - Started/Finished");
            return Table.Read();
        }

        public long Create(OuFilter ouFilter)
        {
            TorbebexLogger.GetLogger.Debug("Method: OuFilters.Create - Started/Finished");
            return Table.Create(ouFilter);
        }

        public bool Update(OuFilter ouFilter)
        {
            TorbebexLogger.GetLogger.Debug("Method: OuFilters.Update - Started/Finished");
            return Table.Update(ouFilter);
        }

        public bool Delete(long id)
        {
            TorbebexLogger.GetLogger.Debug("Method: OuFilters.Delete - Started/Finished");
            return Table.Delete(o => o.Id == id) > 0;
        }
    }
}
