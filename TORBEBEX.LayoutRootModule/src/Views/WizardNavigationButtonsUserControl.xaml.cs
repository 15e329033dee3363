/*
 * Code-behind for a wizard navigation button bar: the constructor only loads the XAML-defined
 * content through InitializeComponent, writing a debug log entry before and after it.
 */
using System.Windows.Controls;
using TORBEBEX.ApplicationLogger;

namespace TORBEBEX.LayoutRootModule.Views
{
    /// <summary>
    /// Interaction logic for WizardNavigationButtonsUserControl.xaml
    /// </summary>
    public partial class WizardNavigationButtonsUserControl : UserControl
    {
        #region methods
        public WizardNavigationButtonsUserControl()
        {
            TorbebexLogger.GetLogger.Debug("Method: WizardNavigationButtonsUserControl - Finished");

            InitializeComponent();

            TorbebexLogger.GetLogger.Debug("Method: WizardNavigationButtonsUserControl - Finished");
        }
        #endregion
    }
}
