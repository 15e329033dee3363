/*
 * Plain data object describing one Active Directory domain: an id, its DNS and NetBIOS names, and
 * an enabled flag.
 */
namespace TORBEBEX.OptionsScanningMethodsModule.Services
{
    public class ActiveDirectoryInformation
    {
        public long Id { get; set; }

        public string DnsName { get; set; }

        public string NetBiosName { get; set; }

        public bool IsEnabled { get; set; }

        #region Constructors

        /// <summary>
        /// Gives every field a defined default (id 0, empty names, disabled), so no string is null
        /// before it is set.
        /// </summary>
        public ActiveDirectoryInformation()
        {
            Id = 0;
            DnsName = string.Empty;
            NetBiosName = string.Empty;
            IsEnabled = false;
        }

        #endregion
    }
}
