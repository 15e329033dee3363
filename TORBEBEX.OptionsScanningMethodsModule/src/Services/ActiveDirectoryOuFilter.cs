/*
 * Plain data object for one named Active Directory OU filter, with an id and an enabled flag.
 */
namespace TORBEBEX.OptionsScanningMethodsModule.Services
{
    public class ActiveDirectoryOuFilter
    {
        public long Id { get; set; }

        public string FilterName { get; set; }

        public bool IsEnabled { get; set; }

        #region Constructors

        /// <summary>
        /// Unlike ActiveDirectoryInformation, a new filter starts enabled; Id keeps the long
        /// default of 0.
        /// </summary>
        public ActiveDirectoryOuFilter()
        {
            FilterName = string.Empty;
            IsEnabled = true;
        }

        #endregion
    }
}
