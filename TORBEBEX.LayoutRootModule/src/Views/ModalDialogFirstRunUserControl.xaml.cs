using System.Diagnostics;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Navigation;
using System.Windows.Threading;
using TORBEBEX.ApplicationLogger;
using TORBEBEX.Desktop.Common;
using TORBEBEX.Desktop.Common.CustomEvents;

namespace TORBEBEX.LayoutRootModule.Views
{
    /// <summary>
    /// Interaction logic for ModalDialogFirstRunUserControl.xaml: the overlay that lists the start-up
    /// rules that failed, with their details and download links.
    /// </summary>
    public partial class ModalDialogFirstRunUserControl : UserControl
    {
        #region fields
        /// <summary>
        /// Exit flag for the wait loop in ShowDialog; HideHandlerDialog sets it.
        /// </summary>
        private bool _hideDialog;
        /// <summary>
        /// Disabled while the overlay is shown. SetParent must run before the first show.
        /// </summary>
        private UIElement _parentElement;
        #endregion

        #region initialization
        public ModalDialogFirstRunUserControl()
        {
            TorbebexLogger.GetLogger.Debug("Method: ModalDialogFirstRunUserControl - Started");

            _hideDialog = false;

            InitializeComponent();

            // Starts hidden; only a ModalDialogFirstRunEvent shows it.
            Visibility = Visibility.Collapsed;

            CurrentApplication.EventSystem.Subscribe<ModalDialogFirstRunEvent>(OnModalDialogShow);

            TorbebexLogger.GetLogger.Debug("Method: ModalDialogFirstRunUserControl - Finished");
        }
        #endregion

        #region methods
        /// <summary>
        /// Blocks the publisher until OK closes the dialog.
        /// </summary>
        private void OnModalDialogShow(ModalDialogFirstRunEvent entity)
        {
            TorbebexLogger.GetLogger.Debug("Method: OnModalDialogShow - Started");

            CurrentApplication.EventSystem.Publish(new ReportVisibilityEvent { IsVisible = false });
            ShowDialog();
            CurrentApplication.EventSystem.Publish(new ReportVisibilityEvent { IsVisible = true });

            TorbebexLogger.GetLogger.Debug("Method: OnModalDialogShow - Finished");
        }

        public void SetParent(UIElement parent)
        {
            TorbebexLogger.GetLogger.Debug("Method: SetParent - Started");

            _parentElement = parent;

            TorbebexLogger.GetLogger.Debug("Method: SetParent - Finished");
        }

        private void HideHandlerDialog()
        {
            TorbebexLogger.GetLogger.Debug("Method: HideHandlerDialog - Started");

            // Setting the flag is what ends the wait loop in ShowDialog.
            _hideDialog = true;
            Visibility = Visibility.Collapsed;
            _parentElement.IsEnabled = true;

            TorbebexLogger.GetLogger.Debug("Method: HideHandlerDialog - Finished");
        }

        /// <summary>
        /// Shows the overlay and pumps the dispatcher until it is hidden or the application shuts down.
        /// </summary>
        public void ShowDialog()
        {
            TorbebexLogger.GetLogger.Debug("Method: ShowDialog - Started");

            Visibility = Visibility.Visible;
            _parentElement.IsEnabled = false;

            _hideDialog = false;
            while (!_hideDialog)
            {
                if (Dispatcher.HasShutdownStarted || Dispatcher.HasShutdownFinished)
                {
                    break;
                }

                Dispatcher.Invoke(DispatcherPriority.Background, new ThreadStart(delegate { }));
                Thread.Sleep(20);
            }

            TorbebexLogger.GetLogger.Debug("Method: ShowDialog - Finished");
        }
        #endregion

        #region event handlers
        private void OkButton_Click(object sender, RoutedEventArgs e)
        {
            TorbebexLogger.GetLogger.Debug("Method: OkButton_Click - Started");

            HideHandlerDialog();

            TorbebexLogger.GetLogger.Debug("Method: OkButton_Click - Finished");
        }

        /// <summary>
        /// Opens a rule's download link in the browser.
        /// </summary>
        private void DownloadLink_OnRequestNavigate(object sender, RequestNavigateEventArgs e)
        {
            TorbebexLogger.GetLogger.Debug("Method: DownloadLink_OnRequestNavigate - Started");

            Process.Start(new ProcessStartInfo(e.Uri.AbsoluteUri));
            e.Handled = true;

            TorbebexLogger.GetLogger.Debug("Method: DownloadLink_OnRequestNavigate - Finished");
        }
        #endregion
    }
}
