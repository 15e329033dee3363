using System.Collections.Generic;
using TORBEBEX.ApplicationLogger;
using TORBEBEX.Core.BOL.Entities;

namespace TORBEBEX.Core.DAL
{
    public class AssetScanInfosRepository
    {
        internal readonly JsonTable<AssetScanInfo> Table = new JsonTable<AssetScanInfo>("AssetScanInfos");

        public List<AssetScanInfo> ReadByScanId(long scanId)
        {
            TorbebexLogger.GetLogger.Debug("Method: AssetScanInfos.ReadByScanId - Started/Finished");
            return Table.Read(a => a.ScanId == scanId);
        }

        public long Create(AssetScanInfo assetScanInfo)
        {
            TorbebexLogger.GetLogger.Debug("Method: AssetScanInfos.Create - Started/Finished");
            return Table.Create(assetScanInfo);
        }
    }
}
