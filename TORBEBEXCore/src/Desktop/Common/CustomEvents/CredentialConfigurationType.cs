namespace TORBEBEX.Desktop.Common.CustomEvents
{
    /// <summary>
    /// What the id of a CredentialConfigurationEvent names: a scanning method (CredentialType, sent
    /// as IpAddressRange) or a mapping row (MappingType, sent as ScanningMappings and tested as
    /// Mapping). Each group of names is one value.
    /// </summary>
    public enum CredentialConfigurationType
    {
        CredentialType,
        IpAddressRange = CredentialType,
        MappingType,
        Mapping = MappingType,
        ScanningMappings = MappingType
    }
}
