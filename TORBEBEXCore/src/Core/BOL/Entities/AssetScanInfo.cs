using TORBEBEX.Desktop.Common.CustomEvents;

namespace TORBEBEX.Core.BOL.Entities
{
    /// <summary>
    /// The result of one scanned host in one scanning run.
    /// </summary>
    public class AssetScanInfo : IEntity
    {
        public long Id { get; set; }
        /// <summary>
        /// Id of the Scan run this row belongs to.
        /// </summary>
        public long ScanId { get; set; }
        public string IpAddress { get; set; }
        public string DiscoveryStatus { get; set; }
        public string NmapMessage { get; set; }
        /// <summary>
        /// Each tool's status goes with its message: NmapResult with NmapMessage, WmiResult with
        /// WmiMessage.
        /// </summary>
        public ExternalToolStatusType NmapResult { get; set; }
        public string WmiMessage { get; set; }
        public ExternalToolStatusType WmiResult { get; set; }
        public string IssuesShortString { get; set; }
        public string IssuesFullString { get; set; }
        public int IssueScore { get; set; }
    }
}
