namespace TORBEBEX.Desktop.Common.CustomEvents
{
    /// <summary>
    /// One issue found on a scanned host.
    /// </summary>
    public class ScanningIssues
    {
        public string IpAddress { get; set; }
        public string Description { get; set; }
        public string Recommendation { get; set; }
        public int Score { get; set; }
    }

    /// <summary>
    /// A host that a scan reports about.
    /// </summary>
    public class DiscoveryTarget
    {
        public string IpAddress { get; set; }
    }
}
