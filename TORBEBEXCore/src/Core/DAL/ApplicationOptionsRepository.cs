using System.Collections.Generic;
using TORBEBEX.ApplicationLogger;
using TORBEBEX.Core.BOL.Entities;

namespace TORBEBEX.Core.DAL
{
    public class ApplicationOptionsRepository
    {
        internal readonly JsonTable<ApplicationOption> Table = new JsonTable<ApplicationOption>("ApplicationOptions");

        public List<ApplicationOption> ReadAll()
        {
            TorbebexLogger.GetLogger.Debug("Method: ApplicationOptions.ReadAll - Started/Finished");
            return Table.Read();
        }

        /// <summary>
        /// Stores the options: the row of the same id is replaced, or a new row is created when
        /// there is none.
        /// </summary>
        public bool Update(ApplicationOption option)
        {
            TorbebexLogger.GetLogger.Debug("Method: ApplicationOptions.Update - Started/Finished");
            lock (DataAccess.Sync)
            {
                return Table.Update(option) || Table.Create(option) > 0;
            }
        }
    }
}
