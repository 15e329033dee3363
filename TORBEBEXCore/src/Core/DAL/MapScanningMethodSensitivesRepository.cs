using System.Collections.Generic;
using System.Linq;
using TORBEBEX.ApplicationLogger;
using TORBEBEX.Core.BOL.Entities;

namespace TORBEBEX.Core.DAL
{
    public class MapScanningMethodSensitivesRepository
    {
        internal readonly JsonTable<MapScanningMethodSensitive> Table = new JsonTable<MapScanningMethodSensitive>("MapScanningMethodSensitives");

        /// <summary>
        /// All links, each with its ScanningMethod and Sensitive filled (null when that row is gone
        /// or, for the Sensitive, when the link stands for "no credential").
        /// </summary>
        public List<MapScanningMethodSensitive> ReadAll()
        {
            TorbebexLogger.GetLogger.Debug("Method: MapScanningMethodSensitives.ReadAll - Started/Finished");
            lock (DataAccess.Sync)
            {
                return Fill(Table.Read());
            }
        }

        public MapScanningMethodSensitive ReadById(long id)
        {
            TorbebexLogger.GetLogger.Debug("Method: MapScanningMethodSensitives.ReadById - Started/Finished");
            lock (DataAccess.Sync)
            {
                return Fill(Table.Read(m => m.Id == id)).FirstOrDefault();
            }
        }

        public long Create(MapScanningMethodSensitive map)
        {
            TorbebexLogger.GetLogger.Debug("Method: MapScanningMethodSensitives.Create - Started/Finished");
            return Table.Create(map);
        }

        public bool Update(MapScanningMethodSensitive map)
        {
            TorbebexLogger.GetLogger.Debug("Method: MapScanningMethodSensitives.Update - Started/Finished");
            return Table.Update(map);
        }

        public bool Delete(long id)
        {
            TorbebexLogger.GetLogger.Debug("Method: MapScanningMethodSensitives.Delete - Started/Finished");
            return Table.Delete(m => m.Id == id) > 0;
        }

        /// <summary>
        /// Removes every link of the scanning method; false when it had none.
        /// </summary>
        public bool DeleteByScanningMethodId(long scanningMethodId)
        {
            TorbebexLogger.GetLogger.Debug("Method: MapScanningMethodSensitives.DeleteByScanningMethodId - Started/Finished");
            return Table.Delete(m => m.ScanningMethodId == scanningMethodId) > 0;
        }

        private static List<MapScanningMethodSensitive> Fill(List<MapScanningMethodSensitive> maps)
        {
            var methods = DataAccess.ScanningMethods.Table.Read().ToDictionary(m => m.Id);
            var sensitives = DataAccess.Sensitives.Table.Read().ToDictionary(s => s.Id);
            foreach (var map in maps)
            {
                methods.TryGetValue(map.ScanningMethodId, out var method);
                sensitives.TryGetValue(map.SensitiveId, out var sensitive);
                map.ScanningMethod = method;
                map.Sensitive = sensitive;
            }
            return maps;
        }
    }
}
