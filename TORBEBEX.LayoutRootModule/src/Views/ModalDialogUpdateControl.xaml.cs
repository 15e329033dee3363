using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using TORBEBEX.ApplicationLogger;
using TORBEBEX.Desktop.Common;
using TORBEBEX.Desktop.Common.CustomEvents;

namespace TORBEBEX.LayoutRootModule.Views
{
    /// <summary>
    /// Interaction logic for ModalDialogUpdateControl.xaml: the overlay that offers the new version
    /// and shows its download.
    /// </summary>
    public partial class ModalDialogUpdateControl : UserControl
    {
        #region fields
        /// <summary>
        /// Exit flag for the wait loop in ShowDialog; HideHandlerDialog sets it.
        /// </summary>
        private bool _hideDialog;
        /// <summary>
        /// Disabled while the overlay is shown. SetParent must run before the first show or close.
        /// </summary>
        private UIElement _parentElement;
        #endregion

        #region initialization
        public ModalDialogUpdateControl()
        {
            TorbebexLogger.GetLogger.Debug("Method: ModalDialogUpdateControl - Started");

            _hideDialog = false;

            InitializeComponent();

            // Starts hidden; only a ModalDialogUpdateOpenEvent shows it.
            Visibility = Visibility.Collapsed;

            CurrentApplication.EventSystem.Subscribe<ModalDialogUpdateOpenEvent>(OnModalDialogShow);
            CurrentApplication.EventSystem.Subscribe<ModalDialogUpdateStartedEvent>(OnUpdateStartedEvent);
            CurrentApplication.EventSystem.Subscribe<ModalDialogUpdateCloseEvent>(OnModalDialogCloseEvent);

            TorbebexLogger.GetLogger.Debug("Method: ModalDialogUpdateControl - Finished");
        }
        #endregion

        #region event handlers
        /// <summary>
        /// Blocks the publisher until the view model closes the dialog.
        /// </summary>
        private void OnModalDialogShow(ModalDialogUpdateOpenEvent entity)
        {
            TorbebexLogger.GetLogger.Debug("Method: OnModalDialogShow - Started");

            downloadPanel.Visibility = Visibility.Collapsed;
            CurrentApplication.EventSystem.Publish(new ReportVisibilityEvent { IsVisible = false });
            ShowDialog();
            CurrentApplication.EventSystem.Publish(new ReportVisibilityEvent { IsVisible = true });

            TorbebexLogger.GetLogger.Debug("Method: OnModalDialogShow - Finished");
        }

        /// <summary>
        /// The download has started: its progress shows.
        /// </summary>
        private void OnUpdateStartedEvent(ModalDialogUpdateStartedEvent entity)
        {
            TorbebexLogger.GetLogger.Debug("Method: OnUpdateStartedEvent - Started");

            downloadPanel.Visibility = Visibility.Visible;

            TorbebexLogger.GetLogger.Debug("Method: OnUpdateStartedEvent - Finished");
        }

        private void OnModalDialogCloseEvent(ModalDialogUpdateCloseEvent entity)
        {
            TorbebexLogger.GetLogger.Debug("Method: OnModalDialogCloseEvent - Started");

            HideHandlerDialog();

            TorbebexLogger.GetLogger.Debug("Method: OnModalDialogCloseEvent - Finished");
        }
        #endregion

        #region methods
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
    }
}
