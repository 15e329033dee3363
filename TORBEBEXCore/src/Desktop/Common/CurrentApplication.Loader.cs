using System.Linq;
using TORBEBEX.ApplicationLogger;
using TORBEBEX.Core.BOL.Loader;
using TORBEBEX.Core.DAL;

namespace TORBEBEX.Desktop.Common
{
    public static partial class CurrentApplication
    {
        /// <summary>
        /// The loader that ran the start-up rules; its Errors are the rules that failed.
        /// </summary>
        public static ApplicationLoader Loader { get; set; }

        /// <summary>
        /// True while no scanning method is stored: the setup wizard is offered at start.
        /// </summary>
        public static bool IsDialogWizardAvailable
        {
            get
            {
                TorbebexLogger.GetLogger.Debug("Property GET: IsDialogWizardAvailable - Started");
                return !DataAccess.ScanningMethods.ReadAll().Any();
            }
        }
    }
}
