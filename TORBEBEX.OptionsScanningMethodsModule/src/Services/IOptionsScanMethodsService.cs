namespace TORBEBEX.OptionsScanningMethodsModule.Services
{
    /// <summary>
    /// Scanning Methods Service
    /// </summary>
    public interface IOptionsScanMethodsService
    {
        /// <summary>
        /// Return the scanning method data
        /// </summary>
        /// <returns><see cref="ScanningMethod"/></returns>
        ScanningMethod GetScanningMethodData();
        
        /// <summary>
        /// Scan all enabled domains
        /// </summary>
        void ScanAllEnabledDomains();

        /// <summary>
        /// Update active directory scanning
        /// </summary>
        /// <param name="result">bool</param>
        /// <returns>bool result</returns>
        bool UpdateEnableActiveDirectory(bool result);

        /// <summary>
        /// Active Directory Domain update
        /// </summary>
        /// <param name="list">ActiveDirectoryInformation</param>
        /// <returns>bool result</returns>
        bool ActiveDirectoryDomainUpdate(ActiveDirectoryInformation list);

        /// <summary>
        /// Active Directory Domain Update Ou Filter
        /// </summary>
        /// <param name="entity">ActiveDirectoryOuFilter</param>
        void ActiveDirectoryDomainUpdateOuFilter(ActiveDirectoryOuFilter entity);

        /// <summary>
        /// Active Directory Domain Remove
        /// </summary>
        /// <param name="entity">ActiveDirectoryInformation</param>
        bool ActiveDirectoryDomainRemove(ActiveDirectoryInformation entity);
        
        /// <summary>
        /// Active Directory Domain Remove Ou Filter
        /// </summary>
        /// <param name="entity">ActiveDirectoryOuFilter</param>
        void ActiveDirectoryDomainRemoveOuFilter(ActiveDirectoryOuFilter entity);

        /// <summary>
        /// Scan all enabled workgroups
        /// </summary>
        void ScanAllEnabledWorkgroups();

        /// <summary>
        /// Update is enable workgroup scanning
        /// </summary>
        /// <param name="result">bool</param>
        /// <returns>bool result</returns>
        bool UpdateEnableWorkgroupScanning(bool result);

        /// <summary>
        /// Workgroup Update Row
        /// </summary>
        /// <param name="entity">Workgroup</param>
        /// <returns>bool result</returns>
        bool WorkgroupUpdateRow(Workgroup entity);

        /// <summary>
        /// Workgroup Remove
        /// </summary>
        /// <param name="entity">Workgroup</param>
        /// <returns>bool result</returns>
        bool WorkgroupRemove(Workgroup entity);

        /// <summary>
        /// Scan all enabled Ip addresses
        /// </summary>
        void ScanAllEnabledIpAddresses();

        /// <summary>
        /// Update is enable ip address scanning
        /// </summary>
        /// <param name="result">bool</param>
        /// <returns>bool result</returns>
        bool UpdateEnableIpAddressScanning(bool result);

        /// <summary>
        /// Ip Address Update Row
        /// </summary>
        /// <param name="entity">Ip Address Range</param>
        /// <returns>new id</returns>
        long IpAddressUpdateRow(IpAddressRange entity);

        /// <summary>
        /// Ip Address Remove
        /// </summary>
        /// <param name="entity">Ip Address Range</param>
        /// <returns></returns>
        bool IpAddressRemove(IpAddressRange entity);
        
    }
}
