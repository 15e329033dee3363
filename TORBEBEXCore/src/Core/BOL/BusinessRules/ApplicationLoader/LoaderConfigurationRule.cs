using System.Linq;
using TORBEBEX.ApplicationLogger;
using TORBEBEX.Core.DAL;

namespace TORBEBEX.Core.BOL.BusinessRules.ApplicationLoader
{
    /// <summary>
    /// The scanning options must be stored. Without them the program runs with no configuration.
    /// </summary>
    public class LoaderConfigurationRule : BusinessRule
    {
        #region Constructor

        public LoaderConfigurationRule()
        {
            ApplicationTitle = "Configuration";
            // No download link: nothing is installed for this rule, because the options are set
            // inside the program.
            DetailInformationMessage = "No scanning options are stored yet. Set them on the Options screen.";
            ErrorMessage = "No configuration found.";
            StartMessage = "Reading the configuration...";
            SuccessMessage = "Configuration read.";
        }

        #endregion

        #region Public Methods

        public override bool Validate()
        {
            TorbebexLogger.GetLogger.Debug("Method: Validate - Started");

            // One stored row of any content passes, and its values are not checked. An empty store
            // fails the rule.
            var result = DataAccess.ApplicationOptions.ReadAll().Any();

            TorbebexLogger.GetLogger.Debug("Method: Validate - Finished: {0}", result);
            return result;
        }

        #endregion
    }
}
