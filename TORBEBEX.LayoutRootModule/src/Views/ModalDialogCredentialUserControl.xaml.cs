using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using TORBEBEX.ApplicationLogger;
using TORBEBEX.Desktop.Common;
using TORBEBEX.Desktop.Common.CustomEvents;
using TORBEBEX.LayoutRootModule.ViewModels;

namespace TORBEBEX.LayoutRootModule.Views
{
    /// <summary>
    /// Interaction logic for ModalDialogCredentialUserControl.xaml: the overlay that adds a stored
    /// credential (Id 0) or edits one.
    /// </summary>
    public partial class ModalDialogCredentialUserControl : UserControl
    {
        #region fields
        /// <summary>
        /// Exit flag for the wait loop in ShowDialog. OK and cancel reach it through HideHandlerDialog.
        /// </summary>
        private bool _hideDialog;
        /// <summary>
        /// Disabled while the overlay is shown. SetParent must run before the first show, OK or cancel.
        /// </summary>
        private UIElement _parentElement;
        #endregion

        #region initialization
        public ModalDialogCredentialUserControl()
        {
            TorbebexLogger.GetLogger.Debug("Method: ModalDialogCredentialUserControl - Started");

            _hideDialog = false;

            InitializeComponent();

            // Starts hidden; only a CredentialModalDialogEvent shows it.
            Visibility = Visibility.Collapsed;

            CurrentApplication.EventSystem.Subscribe<CredentialModalDialogEvent>(OnModalDialogShow);
            CurrentApplication.EventSystem.Subscribe<CredentialOkEvent>(OnOkEvent);
            CurrentApplication.EventSystem.Subscribe<CredentialCancelEvent>(OnCancelEvent);

            TorbebexLogger.GetLogger.Debug("Method: ModalDialogCredentialUserControl - Finished");
        }
        #endregion

        #region properties
        private ModalDialogCredentialViewModel ViewModel
        {
            get
            {
                TorbebexLogger.GetLogger.Debug("Property GET: ViewModel - Started");
                return (ModalDialogCredentialViewModel)DataContext;
            }
        }
        #endregion

        #region event handlers
        /// <summary>
        /// Loads the credential of the event's Id (0 for a new one) and blocks the publisher until OK
        /// or cancel closes the dialog.
        /// </summary>
        private void OnModalDialogShow(CredentialModalDialogEvent entity)
        {
            TorbebexLogger.GetLogger.Debug("Method: OnModalDialogShow - Started");

            if (entity.IsVisible)
            {
                ViewModel.EntityId = entity.Id;
                ViewModel.InitializeData();
                // The passwords are never read back, so they are typed again on each show.
                passwordBoxPassword.Clear();
                passwordBoxConfirm.Clear();

                CurrentApplication.EventSystem.Publish(new ReportVisibilityEvent { IsVisible = false });
                ShowDialog();
                CurrentApplication.EventSystem.Publish(new ReportVisibilityEvent { IsVisible = true });
            }

            TorbebexLogger.GetLogger.Debug("Method: OnModalDialogShow - Finished");
        }

        private void OnOkEvent(CredentialOkEvent entity)
        {
            TorbebexLogger.GetLogger.Debug("Method: OnOkEvent - Started");

            ViewModel.SetCredentialEntity();
            CurrentApplication.EventSystem.Publish(new UpdateScanningCredentialDataEvent());
            HideHandlerDialog();

            TorbebexLogger.GetLogger.Debug("Method: OnOkEvent - Finished");
        }

        private void OnCancelEvent(CredentialCancelEvent entity)
        {
            TorbebexLogger.GetLogger.Debug("Method: OnCancelEvent - Started");

            HideHandlerDialog();

            TorbebexLogger.GetLogger.Debug("Method: OnCancelEvent - Finished");
        }

        /// <summary>
        /// Hands the typed password to the view model, with whether it is given and confirmed.
        /// </summary>
        private void PasswordBox_OnPasswordChanged(object sender, RoutedEventArgs e)
        {
            TorbebexLogger.GetLogger.Debug("Method: PasswordBox_OnPasswordChanged - Started");

            var viewModel = ViewModel;
            viewModel.UserPassword = passwordBoxPassword.Password;
            viewModel.IsPasswordValid = passwordBoxPassword.Password.Length > 0;
            viewModel.IsPasswordTheSame = passwordBoxPassword.Password == passwordBoxConfirm.Password;
            viewModel.PasswordNotificationVisibility = viewModel.IsPasswordTheSame ? Visibility.Hidden : Visibility.Visible;

            TorbebexLogger.GetLogger.Debug("Method: PasswordBox_OnPasswordChanged - Finished");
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
