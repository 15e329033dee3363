using System;
using System.Collections.Generic;
using System.Linq;
using TORBEBEX.ApplicationLogger;
using TORBEBEX.Core.BOL.Entities;

namespace TORBEBEX.Core.DAL
{
    public class SensitivesRepository
    {
        internal readonly JsonTable<Sensitive> Table = new JsonTable<Sensitive>("Sensitives");

        public List<Sensitive> ReadAll()
        {
            TorbebexLogger.GetLogger.Debug("Method: Sensitives.ReadAll - Started/Finished");
            return Table.Read();
        }

        public Sensitive ReadById(long id)
        {
            TorbebexLogger.GetLogger.Debug("Method: Sensitives.ReadById - Started/Finished");
            return Table.ReadById(id);
        }

        /// <summary>
        /// The credentials of that name; names are compared without regard to case, as the
        /// credential store does.
        /// </summary>
        public List<Sensitive> ReadByTarget(string target)
        {
            TorbebexLogger.GetLogger.Debug("Method: Sensitives.ReadByTarget - Started/Finished");
            return Table.Read(s => string.Equals(s.Target, target, StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>
        /// The credentials linked to the scanning method.
        /// </summary>
        public List<Sensitive> ReadByScanningMethodId(long scanningMethodId)
        {
            TorbebexLogger.GetLogger.Debug("Method: Sensitives.ReadByScanningMethodId - Started/Finished");
            lock (DataAccess.Sync)
            {
                var ids = DataAccess.MapScanningMethodSensitives.Table
                    .Read(m => m.ScanningMethodId == scanningMethodId)
                    .Select(m => m.SensitiveId)
                    .ToList();
                return Table.Read(s => ids.Contains(s.Id));
            }
        }

        /// <summary>
        /// The credentials linked to the scanning method of that mapping row (a mappings grid row
        /// stands for all the links of its scanning method).
        /// </summary>
        public List<Sensitive> ReadByMapScanningMethodSensitivesId(long mapScanningMethodSensitiveId)
        {
            TorbebexLogger.GetLogger.Debug("Method: Sensitives.ReadByMapScanningMethodSensitivesId - Started/Finished");
            lock (DataAccess.Sync)
            {
                var map = DataAccess.MapScanningMethodSensitives.Table.ReadById(mapScanningMethodSensitiveId);
                return map == null ? new List<Sensitive>() : ReadByScanningMethodId(map.ScanningMethodId);
            }
        }

        public long Create(Sensitive sensitive)
        {
            TorbebexLogger.GetLogger.Debug("Method: Sensitives.Create - Started/Finished");
            return Table.Create(sensitive);
        }

        public bool Update(Sensitive sensitive)
        {
            TorbebexLogger.GetLogger.Debug("Method: Sensitives.Update - Started/Finished");
            return Table.Update(sensitive);
        }

        public bool Delete(long id)
        {
            TorbebexLogger.GetLogger.Debug("Method: Sensitives.Delete - Started/Finished");
            return Table.Delete(s => s.Id == id) > 0;
        }

        /// <summary>
        /// Links the credential to the scanning method; sensitiveId 0 stands for "no credential".
        /// Returns the id of the new link.
        /// </summary>
        public long MapScanningMethod(long sensitiveId, long scanningMethodId)
        {
            TorbebexLogger.GetLogger.Debug("Method: Sensitives.MapScanningMethod - Started/Finished");
            return DataAccess.MapScanningMethodSensitives.Table.Create(new MapScanningMethodSensitive
            {
                SensitiveId = sensitiveId,
                ScanningMethodId = scanningMethodId
            });
        }
    }
}
