using System.Collections.Generic;
using TORBEBEX.ApplicationLogger;
using TORBEBEX.Core.BOL.Entities;

namespace TORBEBEX.Core.DAL
{
    public class ScanningMethodsRepository
    {
        internal readonly JsonTable<ScanningMethod> Table = new JsonTable<ScanningMethod>("ScanningMethods");

        public List<ScanningMethod> ReadAll()
        {
            TorbebexLogger.GetLogger.Debug("Method: ScanningMethods.ReadAll - Started/Finished");
            return Table.Read();
        }

        public ScanningMethod ReadById(long id)
        {
            TorbebexLogger.GetLogger.Debug("Method: ScanningMethods.ReadById - Started/Finished");
            return Table.ReadById(id);
        }

        public List<ScanningMethod> ReadByDiscoveryType(DiscoveryType discoveryType)
        {
            TorbebexLogger.GetLogger.Debug("Method: ScanningMethods.ReadByDiscoveryType - Started/Finished");
            return Table.Read(m => m.DiscoveryType == discoveryType);
        }

        public long Create(ScanningMethod scanningMethod)
        {
            TorbebexLogger.GetLogger.Debug("Method: ScanningMethods.Create - Started/Finished");
            return Table.Create(scanningMethod);
        }

        public bool Update(ScanningMethod scanningMethod)
        {
            TorbebexLogger.GetLogger.Debug("Method: ScanningMethods.Update - Started/Finished");
            return Table.Update(scanningMethod);
        }

        public bool Delete(long id)
        {
            TorbebexLogger.GetLogger.Debug("Method: ScanningMethods.Delete - Started/Finished");
            return Table.Delete(m => m.Id == id) > 0;
        }
    }
}
