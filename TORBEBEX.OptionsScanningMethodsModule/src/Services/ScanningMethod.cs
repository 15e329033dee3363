using System.Collections.Generic;
using System.Linq;
using System.Text;
using TORBEBEX.ApplicationLogger;
using TORBEBEX.Core.BOL.Entities;
using TORBEBEX.Core.DAL;
using TORBEBEX.Core.Helpers;

namespace TORBEBEX.OptionsScanningMethodsModule.Services
{
    /// <summary>
    /// Scanning method model (class)
    /// </summary>
    public class ScanningMethod
    {
        /// <summary>
        /// Gets or sets ActiveDirectoryDomainList - List of specified domains. List with items <see cref="ActiveDirectoryInformation"/>
        /// </summary>
        public List<ActiveDirectoryInformation> ActiveDirectoryDomainList { get; set; }

        /// <summary>
        /// Gets or sets ActiveDirectoryOuFilterList - List of filter items. List with items <see cref="ActiveDirectoryOuFilter"/>
        /// </summary>
        public List<ActiveDirectoryOuFilter> ActiveDirectoryOuFilterList { get; set; }

        /// <summary>
        /// Gets or sets WorkgroupList - List of specified workgroups. List with items <see cref="Workgroup"/>
        /// </summary>
        public List<Workgroup> WorkgroupList { get; set; }

        /// <summary>
        /// Gets or sets IpAddressRangeList - List of specified ips. List with items <see cref="IpAddressRange"/>
        /// </summary>
        public List<IpAddressRange> IpAddressRangeList { get; set; }

        /// <summary>
        /// Gets or sets IsActiveDirectoryScanningEnable - is active directory scanning enable
        /// </summary>
        public bool IsActiveDirectoryScanningEnable { get; set; }

        /// <summary>
        /// Gets or sets IsWorkgroupScanningEnable - is workgroup scanning enable
        /// </summary>
        public bool IsWorkgroupScanningEnable { get; set; }

        /// <summary>
        /// Gets or sets IsIpAddressScanningEnable - is Ip address scanning enable
        /// </summary>
        public bool IsIpAddressScanningEnable { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="ScanningMethod"/> class.
        /// </summary>
        public ScanningMethod()
        {
            TorbebexLogger.GetLogger.Debug("Method: ScanningMethod - Started");
            ActiveDirectoryDomainList = new List<ActiveDirectoryInformation>();
            ActiveDirectoryOuFilterList = new List<ActiveDirectoryOuFilter>();
            WorkgroupList = new List<Workgroup>();
            IpAddressRangeList = new List<IpAddressRange>();
            Initialize();
            TorbebexLogger.GetLogger.Debug("Method: ScanningMethod - Finished");
        }

        /// <summary>
        /// Initialize data
        /// </summary>
        private void Initialize()
        {
            TorbebexLogger.GetLogger.Debug("Method: Initialize - Started");
            var methods = DataAccess.ScanningMethods.ReadAll();

            // Both DnsName and NetBiosName are filled from the same Target, because only the
            // chosen name is stored on save.
            ActiveDirectoryDomainList = methods.Where(m => m.DiscoveryType == DiscoveryType.AdDomainRange).Select(m => new ActiveDirectoryInformation
            {
                Id = m.Id,
                DnsName = m.Target,
                NetBiosName = m.Target,
                IsEnabled = m.Enabled
            }).ToList();

            // OU filters come from their own table and are not filtered by discovery type or
            // domain.
            ActiveDirectoryOuFilterList = DataAccess.OuFilters.ReadAll().Select(o=> new ActiveDirectoryOuFilter
            {
                Id = o.Id,
                FilterName = o.Name,
                IsEnabled = o.IsEnabled
            }).ToList();

            WorkgroupList = methods.Where(m => m.DiscoveryType == DiscoveryType.WorkGroup).Select(m => new Workgroup
            {
                Id = m.Id,
                Name = m.Target,
                IsEnabled = m.Enabled
            }).ToList();

            IpAddressRangeList = methods.Where(m => m.DiscoveryType == DiscoveryType.IpRange).Select(m => new IpAddressRange
            {
                Id = m.Id,
                StartIp = LocalIpHelper.IpList(m.Target).FirstOrDefault(),
                EndIp = LocalIpHelper.IpList(m.Target).LastOrDefault(),
                Description = m.Description,
                DescriptionShort = GetShort(m.Description, 25),
                IsPingEnable = !m.IsNoPing,
                IsWindowsEnable = !m.IsNoWindows,
                Timeout = m.TimeOut,
                IsEnabled = m.Enabled,
                Credentials = ScanningMethodSensitivesToString(m.Id),
                CredentialsShort = SetCredentialsShort(m.Id)
            }).ToList();

            // Each kind counts as enabled when at least one of its entries is enabled, so an empty
            // list shows as disabled.
            IsActiveDirectoryScanningEnable = ActiveDirectoryDomainList.Any(m => m.IsEnabled);
            IsWorkgroupScanningEnable = WorkgroupList.Any(m => m.IsEnabled);
            IsIpAddressScanningEnable = IpAddressRangeList.Any(m => m.IsEnabled);

            TorbebexLogger.GetLogger.Debug("Method: Initialize - Finished");
        }

        /// <summary>
        /// Set credentials short
        /// </summary>
        /// <param name="scanningMethodId">id scanning method for find sensitives</param>
        /// <returns>Credentials string value</returns>
        private string SetCredentialsShort(long scanningMethodId)
        {
            TorbebexLogger.GetLogger.Debug("Method: SetCredentialsShort - Started");
            TorbebexLogger.GetLogger.Trace("Method: SetCredentialsShort - Parameter {0}", scanningMethodId.ToString());
            // Get the value of the CredentialsShort attribute
            var credentialsShort = ScanningMethodSensitivesToString(scanningMethodId);

            // Check if CredentialsShort is not null, empty, or whitespace and has a length greater than 20
            if (!string.IsNullOrWhiteSpace(credentialsShort) && credentialsShort.Length > 20)
            {
                credentialsShort = GetShort(credentialsShort, 12);
            }

            TorbebexLogger.GetLogger.Debug("Method: SetCredentialsShort - Finished");
            return credentialsShort;
        }

        /// <summary>
        /// Get string with length
        /// </summary>
        /// <param name="text">string text</param>
        /// <param name="length">length</param>
        /// <returns>new text with length</returns>
        private string GetShort(string text, int length)
        {
            TorbebexLogger.GetLogger.Debug("Method: GetShort - Started");
            TorbebexLogger.GetLogger.Trace("Method: GetShort - Parameter {0}, {1}", text, length.ToString());
            var description = text;

            // Null, whitespace and texts no longer than the limit are returned unchanged; the "
            // ... " suffix adds five characters beyond the limit.
            if (!string.IsNullOrWhiteSpace(text) && text.Length > length)
            {
                description = text.Substring(0, length) + " ... ";
            }
            TorbebexLogger.GetLogger.Debug("Method: GetShort - Finished");
            return description;
        }

        /// <summary>
        /// Scanning Method Sensitives list to string
        /// </summary>
        /// <param name="scanningMethodId">Scanning Method Id</param>
        /// <returns>Sensitives string</returns>
        private string ScanningMethodSensitivesToString(long scanningMethodId)
        {
            TorbebexLogger.GetLogger.Debug("Method: ScanningMethodSensitivesToString - Started");
            TorbebexLogger.GetLogger.Trace("Method: ScanningMethodSensitivesToString - Parameter {0}", scanningMethodId.ToString());
            var result = new StringBuilder();
            var sensitives = DataAccess.Sensitives.ReadByScanningMethodId(scanningMethodId);

            foreach (var sensitive in sensitives)
            {
                // A separator goes only between entries, giving "a, b, c"; with no sensitives the
                // result is an empty string.
                if (result.Length > 0)
                {
                    result.Append(", ");
                }

                result.Append(sensitive.Target);
            }
            TorbebexLogger.GetLogger.Debug("Method: ScanningMethodSensitivesToString - Finished");
            return result.ToString();
        }
    }
}
