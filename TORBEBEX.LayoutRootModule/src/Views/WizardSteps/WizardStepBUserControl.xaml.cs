using System.Windows.Controls;
using TORBEBEX.ApplicationLogger;


namespace TORBEBEX.LayoutRootModule.Views.WizardSteps
{
    /// <summary>
    /// Interaction logic for WizardStepBUserControl.xaml
    /// </summary>
    public partial class WizardStepBUserControl : UserControl
    {
        #region CONSTRUCTORS

        /// <summary>
        /// Builds the wizard step; the markup creates its view model, which reads the machine's
        /// domain or workgroup.
        /// </summary>
        public WizardStepBUserControl()
        {
            TorbebexLogger.GetLogger.Debug("Method: WizardStepBUserControl - Started");
            InitializeComponent();
            TorbebexLogger.GetLogger.Debug("Method: WizardStepBUserControl - Finished");
        }

        #endregion

    }
}
