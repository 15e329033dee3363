using TORBEBEX.Core.BOL.Entities;

namespace TORBEBEX.Core.BOL.Managers
{
    /// <summary>
    /// One scanning method of the current run, as the scan queue shows it.
    /// </summary>
    public class ScanJob
    {
        public string Target { get; internal set; }
        public DiscoveryType DiscoveryType { get; internal set; }
    }
}
