/*
 * Code-behind for the holder control that the main module registers with the main region. Its
 * constructor loads the control's XAML markup and logs when it starts and finishes.
 */
using System.Windows.Controls;
using TORBEBEX.ApplicationLogger;

namespace TORBEBEX.MainModule.Views
{
    /// <summary>
    /// Interaction logic for MainHolderUserControl.xaml
    /// </summary>
    public partial class MainHolderUserControl : UserControl
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public MainHolderUserControl()
        {
            TorbebexLogger.GetLogger.Debug("Method: MainHolderUserControl - Started");
            InitializeComponent();
            TorbebexLogger.GetLogger.Debug("Method: MainHolderUserControl - Finished");
        }
    }
}
