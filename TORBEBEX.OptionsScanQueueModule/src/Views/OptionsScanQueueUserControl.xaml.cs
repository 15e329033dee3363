using System.Windows.Controls;
using TORBEBEX.ApplicationLogger;

namespace TORBEBEX.OptionsScanQueueModule.Views
{
    /// <summary>
    /// The scan queue panel. Its view model is created by the XAML DataContext and refreshes itself
    /// on the engine's ScanProcessIPsEvent.
    /// </summary>
    public partial class OptionsScanQueueUserControl : UserControl
    {
        public OptionsScanQueueUserControl()
        {
            TorbebexLogger.GetLogger.Debug("Method: OptionsScanQueueUserControl - Started");

            InitializeComponent();

            TorbebexLogger.GetLogger.Debug("Method: OptionsScanQueueUserControl - Finished");
        }
    }
}
