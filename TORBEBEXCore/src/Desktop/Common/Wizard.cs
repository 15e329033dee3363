namespace TORBEBEX.Desktop.Common
{
    /// <summary>
    /// What the setup wizard collects over its steps, and the ids of the scanning methods that
    /// Finish saved from it.
    /// </summary>
    public class Wizard
    {
        public string StartIpAddress { get; set; }
        public string FinishIpAddress { get; set; }
        public string DomainName { get; set; }
        public string Workgroup { get; set; }
        public bool IsDomainScanEnabled { get; set; }
        public string UserName { get; set; }
        public string UserPassword { get; set; }
        public bool IsPasswordShow { get; set; }
        public long IpRangeScanningMethodId { get; set; }
        public long DomainScanningMethodId { get; set; }
    }
}
