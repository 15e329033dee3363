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

        /// <summary>
        /// How many targets the method listed; 0 until they are listed.
        /// </summary>
        public int TargetsCount { get; internal set; }
    }
}
