using System.Windows.Controls;
using TORBEBEX.ApplicationLogger;

namespace TORBEBEX.StatusModule.Views
{
    /// <summary>
    /// The status bar: the date or the last status message (red for an error), the application mode
    /// with its tooltip, and the progress bar with its message while an operation runs. Its view
    /// model is created by the XAML DataContext; the engine and the report export publish from
    /// background threads, and the bindings carry the view model's property changes to the UI thread.
    /// </summary>
    public partial class StatusInformationUserControl : UserControl
    {
        public StatusInformationUserControl()
        {
            TorbebexLogger.GetLogger.Debug("Method: StatusInformationUserControl - Started");

            InitializeComponent();

            TorbebexLogger.GetLogger.Debug("Method: StatusInformationUserControl - Finished");
        }
    }
}
