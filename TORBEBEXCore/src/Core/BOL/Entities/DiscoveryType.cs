namespace TORBEBEX.Core.BOL.Entities
{
    /// <summary>
    /// Kind of a scanning method. Values start at 1: 0 means none. The wizard and the mapping dialog
    /// name three of the kinds differently from the scanning-methods screen; each pair is one value.
    /// </summary>
    public enum DiscoveryType
    {
        AdDomainRange = 1,
        Domain = AdDomainRange,
        WorkGroup = 2,
        Workgroup = WorkGroup,
        IpRange = 3,
        Range = IpRange,
        CIDR = 4,
        Fqdn = 5
    }
}
