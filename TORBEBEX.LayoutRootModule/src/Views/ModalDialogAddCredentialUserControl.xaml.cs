/*
 * Hosts a hidden add-credential dialog driven by three application events: a
 * CredentialConfigurationEvent loads the view model and blocks inside ShowDialog, while add and
 * cancel events close it. ShowDialog keeps the dispatcher processing queued work every 20 ms until
 * HideHandlerDialog sets the exit flag or the dispatcher shuts down. Every close publishes
 * UpdateScanningMethodsEvent, and an add first publishes UpdateScanningCredentialDataEvent. After
 * the dialog closes, its outcome is published as a CustomStringEvent. SetParent must be called
 * before the first show, since showing and hiding dereference the parent.
 */
using System;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using CredentialManagement;
using TORBEBEX.ApplicationLogger;
using TORBEBEX.Desktop.Common;
using TORBEBEX.Desktop.Common.CustomEvents;
using TORBEBEX.LayoutRootModule.ViewModels;

namespace TORBEBEX.LayoutRootModule.Views
{
    public partial class ModalDialogAddCredentialUserControl
    {
        /// <summary>
        /// Loop exit flag for ShowDialog, set only by HideHandlerDialog.
        /// </summary>
        private bool _hideDialog;
        /// <summary>
        /// Element disabled while the dialog is visible; must be set through SetParent before use.
        /// </summary>
        private UIElement _parentElement;
        /// <summary>
        /// Outcome returned by ShowDialog: true only after an add, false after a cancel.
        /// </summary>
        private bool _result;

        public ModalDialogAddCredentialUserControl()
        {
            TorbebexLogger.GetLogger.Debug("Method: ModalDialogAddCredentialUserControl - Started");
            _hideDialog = false;
            _result = false;
            InitializeComponent();
            Visibility = Visibility.Hidden;
            CurrentApplication.EventSystem.Subscribe<CredentialConfigurationEvent>(OnModalDialogShow);
            CurrentApplication.EventSystem.Subscribe<ModalDialogCredentialAddEvent>(OnAddEvent);
            CurrentApplication.EventSystem.Subscribe<ModalDialogCredentialCancelEvent>(OnCancelEvent);
            TorbebexLogger.GetLogger.Debug("Method: ModalDialogAddCredentialUserControl - Finished");
        }

        /// <summary>
        /// Returns null when DataContext is null and throws InvalidCastException if it holds
        /// another type.
        /// </summary>
        private ModalDialogAddCredentialViewModel ViewModel
        {
            get
            {
                TorbebexLogger.GetLogger.Debug("Property GET: ViewModel - Started");
                return (ModalDialogAddCredentialViewModel) DataContext;
            }
        }

        /// <summary>
        /// Shared close path for add and cancel; resets the outcome to false before hiding.
        /// </summary>
        private void CloseModalDialog()
        {
            TorbebexLogger.GetLogger.Debug("Method: CloseModalDialog - Started");
            _result = false;
            HideHandlerDialog();
            CurrentApplication.EventSystem.Publish(new UpdateScanningMethodsEvent());
            TorbebexLogger.GetLogger.Debug("Method: CloseModalDialog - Finished");
        }

        #region Event Handlers

        private void OnModalDialogShow(CredentialConfigurationEvent entity)
        {
            TorbebexLogger.GetLogger.Debug("Method: OnModalDialogShow - Started");

            // Id and configuration type are copied into the view model before
            // InitializeCredentials runs.
            ViewModel.EntityId = entity.Id;
            ViewModel.CredentialConfigurationType = entity.CredentialConfigurationType;
            ViewModel.InitializeCredentials();

            CurrentApplication.EventSystem.Publish(new ReportVisibilityEvent() {IsVisible = false});
            // Blocks here until an add or cancel event hides the dialog.
            var result = ShowDialog(entity);
            // The message is culture-formatted, for example "Add credential result: True" followed
            // by the local long time.
            CurrentApplication.EventSystem.Publish(new CustomStringEvent()
            {
                Message = string.Format("Add credential result: {0}, {1}", result, DateTime.Now.ToLongTimeString())
            });


            TorbebexLogger.GetLogger.Debug("Method: OnModalDialogShow - Finished");
        }

        private void OnAddEvent(ModalDialogCredentialAddEvent entity)
        {
            TorbebexLogger.GetLogger.Debug("Method: OnAddEvent - Started");
            // Credential data refresh is requested before the dialog closes.
            CurrentApplication.EventSystem.Publish(new UpdateScanningCredentialDataEvent());
            CloseModalDialog();
            // Must follow CloseModalDialog, which resets the outcome to false. When this handler
            // runs inside the loop's dispatcher pump, it finishes before the loop re-checks its
            // flag, so ShowDialog returns true.
            _result = true;
            TorbebexLogger.GetLogger.Debug("Method: OnAddEvent - Finished");
        }

        private void OnCancelEvent(ModalDialogCredentialCancelEvent entity)
        {
            TorbebexLogger.GetLogger.Debug("Method: OnCancelEvent - Started");
            CloseModalDialog();
            TorbebexLogger.GetLogger.Debug("Method: OnCancelEvent - Finished");
        }

        #endregion

        #region Dialog Methods

        public void SetParent(UIElement parent)
        {
            TorbebexLogger.GetLogger.Debug("Method: SetParent- Started");
            _parentElement = parent;
            TorbebexLogger.GetLogger.Debug("Method: SetParent - Finished");
        }

        /// <summary>
        /// Setting the flag does not end ShowDialog immediately; the loop exits on its next check.
        /// </summary>
        private void HideHandlerDialog()
        {
            TorbebexLogger.GetLogger.Debug("Method: HideHandlerDialog - Started");
            _hideDialog = true;
            Visibility = Visibility.Hidden;
            _parentElement.IsEnabled = true;
            TorbebexLogger.GetLogger.Debug("Method: HideHandlerDialog - Finished");
        }

        public bool ShowDialog(CredentialConfigurationEvent entity)
        {
            TorbebexLogger.GetLogger.Debug("Method: ShowDialog - Started");
            Visibility = Visibility.Visible;
            _parentElement.IsEnabled = false;

            _hideDialog = false;
            // Each pass runs queued dispatcher work of higher than Background priority, then
            // sleeps 20 ms; a dispatcher shutdown also ends the wait.
            while (!_hideDialog)
            {
                if (Dispatcher.HasShutdownStarted || Dispatcher.HasShutdownFinished)
                {
                    break;
                }

                Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Background,
                    new ThreadStart(delegate { }));
                Thread.Sleep(20);
            }

            TorbebexLogger.GetLogger.Debug("Method: ShowDialog - Finished");
            // If the loop ended through shutdown, this returns whatever outcome was last stored.
            return _result;
        }

        #endregion
    }
}
