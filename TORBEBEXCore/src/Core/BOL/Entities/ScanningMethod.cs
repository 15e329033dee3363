using System;

namespace TORBEBEX.Core.BOL.Entities
{
    /// <summary>
    /// What to discover: an IP range ("first-last" or one address), an AD domain or a workgroup.
    /// </summary>
    public class ScanningMethod : IEntity
    {
        public long Id { get; set; }
        public string Target { get; set; }
        public DiscoveryType DiscoveryType { get; set; }
        public DateTime CreateDate { get; set; }
        public string Description { get; set; }
        public bool Enabled { get; set; }
        public long DomainId { get; set; }
        public bool IsNoPing { get; set; }
        public bool IsNoWindows { get; set; }
        public int TimeOut { get; set; }
    }
}
