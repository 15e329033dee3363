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
        /// Builds the plain wizard step; its layout is an empty grid, so it only loads the markup
        /// and logs entry and exit.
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
