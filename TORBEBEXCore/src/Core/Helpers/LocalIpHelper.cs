using System;
using System.Collections.Generic;
using System.Linq;
using System.Management;
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Runtime.CompilerServices;
using System.Text.RegularExpressions;
using TORBEBEX.ApplicationLogger;
using TORBEBEX.Desktop.Common.ValidationRules;
using ActiveDirectoryDomain = System.DirectoryServices.ActiveDirectory.Domain;

namespace TORBEBEX.Core.Helpers
{
    /// <summary>
    /// This computer's address and names, and the IPv4 range rules.
    /// </summary>
    public class LocalIpHelper
    {
        #region Local computer

        /// <summary>
        /// The first IPv4 address of a network interface that is up, loopback excluded; empty when
        /// there is none.
        /// </summary>
        public string GetLocalIpAddress()
        {
            TorbebexLogger.GetLogger.Debug("Method: GetLocalIpAddress - Started");

            var address = NetworkInterface.GetAllNetworkInterfaces()
                .Where(n => n.OperationalStatus == OperationalStatus.Up && n.NetworkInterfaceType != NetworkInterfaceType.Loopback)
                .SelectMany(n => n.GetIPProperties().UnicastAddresses)
                .Select(a => a.Address)
                .FirstOrDefault(a => a.AddressFamily == AddressFamily.InterNetwork && !IPAddress.IsLoopback(a));

            TorbebexLogger.GetLogger.Debug("Method: GetLocalIpAddress - Finished");
            return address?.ToString() ?? string.Empty;
        }

        public string GetLocalHostName()
        {
            TorbebexLogger.GetLogger.Debug("Method: GetLocalHostName - Started/Finished");
            return Dns.GetHostName();
        }

        /// <summary>
        /// The Active Directory domain this computer is joined to; empty when it is not on a domain.
        /// </summary>
        public string GetLocalDomainName()
        {
            TorbebexLogger.GetLogger.Debug("Method: GetLocalDomainName - Started");
            try
            {
                return ReadComputerDomain();
            }
            catch (Exception e)
            {
                TorbebexLogger.GetLogger.Debug("Method: GetLocalDomainName - not on a domain: {0}", e.Message);
                return string.Empty;
            }
            finally
            {
                TorbebexLogger.GetLogger.Debug("Method: GetLocalDomainName - Finished");
            }
        }

        /// <summary>
        /// The workgroup this computer belongs to; empty when it is on a domain or the name can't be
        /// read.
        /// </summary>
        public string GetLocalWorkgroupName()
        {
            TorbebexLogger.GetLogger.Debug("Method: GetLocalWorkgroupName - Started");
            try
            {
                return ReadWorkgroup() ?? string.Empty;
            }
            catch (Exception e)
            {
                TorbebexLogger.GetLogger.Debug("Method: GetLocalWorkgroupName - no workgroup: {0}", e.Message);
                return string.Empty;
            }
            finally
            {
                TorbebexLogger.GetLogger.Debug("Method: GetLocalWorkgroupName - Finished");
            }
        }

        /// <summary>
        /// The address with its last part replaced, e.g. ("10.0.0.7", "1") gives "10.0.0.1".
        /// </summary>
        public string ReplaceIpLastOctet(string ipAddress, string octet)
        {
            TorbebexLogger.GetLogger.Debug("Method: ReplaceIpLastOctet - Started/Finished");
            var index = ipAddress.LastIndexOf('.');
            return index < 0 ? ipAddress : ipAddress.Substring(0, index + 1) + octet;
        }

        // The directory and WMI calls are kept in methods of their own: where System.DirectoryServices
        // or System.Management is missing, only calling these fails, inside the callers' try.
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static string ReadComputerDomain()
        {
            return ActiveDirectoryDomain.GetComputerDomain().Name;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static string ReadWorkgroup()
        {
            using (var searcher = new ManagementObjectSearcher("SELECT Workgroup FROM Win32_ComputerSystem"))
            {
                return searcher.Get().Cast<ManagementObject>().Select(o => o["Workgroup"] as string).FirstOrDefault();
            }
        }

        #endregion

        #region IPv4 ranges

        /// <summary>
        /// Every address of the target, in order: "first-last" gives first to last, one address gives
        /// itself. A target that is neither, or a range whose first address is above its last, gives
        /// none.
        /// </summary>
        public static IEnumerable<string> IpList(string target)
        {
            var parts = (target ?? string.Empty).Split('-');
            if (parts.Length > 2 || !TryParse(parts[0], out var first) || !TryParse(parts[parts.Length - 1], out var last))
            {
                yield break;
            }

            for (var value = first; value <= last; value++)
            {
                yield return $"{value >> 24}.{(value >> 16) & 255}.{(value >> 8) & 255}.{value & 255}";
            }
        }

        /// <summary>
        /// True when both are IPv4 addresses and the first is not above the last. Any other input,
        /// null included, gives false.
        /// </summary>
        public static bool IsIpAddressRangeValid(string firstIpAddress, string lastIpAddress)
        {
            TorbebexLogger.GetLogger.Debug("Method: IsIpAddressRangeValid - Started/Finished");
            return TryParse(firstIpAddress, out var first) && TryParse(lastIpAddress, out var last) && first <= last;
        }

        private static bool TryParse(string ipAddress, out long value)
        {
            value = 0;
            var text = (ipAddress ?? string.Empty).Trim();
            if (!Regex.IsMatch(text, RegExValidationRules.IpAddress)) return false;
            foreach (var part in text.Split('.'))
            {
                value = value * 256 + long.Parse(part);
            }
            return true;
        }

        #endregion
    }
}
