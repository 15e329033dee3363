/*
 * Hosts a hidden credential-mapping dialog that a CredentialMappingModalDialogEvent with IsVisible
 * set opens, and that OK and cancel events close. Opening loads the view model for the event's Id
 * and blocks in ShowDialog, whose loop keeps the dispatcher processing queued work until
 * HideHandlerDialog sets the exit flag or the dispatcher shuts down. On OK, the selected items of
 * the two combo boxes decide whether a mapping is added and what ShowDialog returns. Choosing a
 * mapping type reloads the domain list through the view model. SetParent must be called before the
 * first show.
 */
using System;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using TORBEBEX.ApplicationLogger;
using TORBEBEX.Desktop.Common;
using TORBEBEX.Desktop.Common.CustomEvents;
using TORBEBEX.LayoutRootModule.ViewModels;

namespace TORBEBEX.LayoutRootModule.Views
{
    public partial class ModalDialogCredentialMappingUserControl
    {
        /// <summary>
        /// Loop exit flag for ShowDialog, set only by HideHandlerDialog.
        /// </summary>
        private bool _hideDialog;
        /// <summary>
        /// Disabled during display and re-enabled on hide; null until SetParent is called.
        /// </summary>
        private UIElement _parentElement;
        /// <summary>
        /// Outcome of the last dialog: true only when OK found both selections present.
        /// </summary>
        private bool _result;

        public ModalDialogCredentialMappingUserControl()
        {
            TorbebexLogger.GetLogger.Debug("Method: ModalDialogCredentialMappingUserControl - Started");
            _hideDialog = false;
            _result = false;
            InitializeComponent();
            Visibility = Visibility.Hidden;
            CurrentApplication.EventSystem.Subscribe<CredentialMappingModalDialogEvent>(OnModalDialogShow);
            CurrentApplication.EventSystem.Subscribe<CredentialMappingOkEvent>(OnOkEvent);
            CurrentApplication.EventSystem.Subscribe<CredentialMappingCancelEvent>(OnCancelEvent);
            TorbebexLogger.GetLogger.Debug("Method: ModalDialogCredentialMappingUserControl - Finished");
        }

        /// <summary>
        /// A null DataContext gives null, which OnOkEvent and the selection handler check for.
        /// </summary>
        private ModalDialogCredentialMappingViewModel ViewModel
        {
            get
            {
                TorbebexLogger.GetLogger.Debug("Property GET: ViewModel - Started");
                return (ModalDialogCredentialMappingViewModel) DataContext;
            }
        }

        /// <summary>
        /// Close path shared by OK and cancel; the outcome reset here is overwritten afterwards by
        /// OnOkEvent.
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

        private void OnModalDialogShow(CredentialMappingModalDialogEvent entity)
        {
            TorbebexLogger.GetLogger.Debug("Method: CloseModalDialog - Started");

            // Events with IsVisible false are ignored, so this path never hides an open dialog.
            if (entity.IsVisible)
            {
                ViewModel.MappingEntityId = entity.Id;
                // The mapping Id must be set before InitializeData is called.
                ViewModel.InitializeData();

                CurrentApplication.EventSystem.Publish(new ReportVisibilityEvent() { IsVisible = false });
                // Blocks here until an OK or cancel event hides the dialog.
                var result = ShowDialog();
                CurrentApplication.EventSystem.Publish(new CustomStringEvent()
                {
                    Message = string.Format("Add mapping result: {0}, {1}", result, DateTime.Now.ToLongTimeString())
                });
            }

            TorbebexLogger.GetLogger.Debug("Method: CloseModalDialog - Finished");
        }

        private void OnOkEvent(CredentialMappingOkEvent entity)
        {
            TorbebexLogger.GetLogger.Debug("Method: OnOkEvent - Started");

            // Both stay null when the view model is missing, which makes the outcome false.
            MappingEntitty selectedMappingType = null, selectedDomain = null;

            var viewModel = ViewModel;
            if (viewModel != null)
            {
                selectedMappingType = comboBoxMappingTypes.SelectedItem as MappingEntitty;
                selectedDomain = comboBoxDomainNames.SelectedItem as MappingEntitty;

                // Both combo boxes must hold a MappingEntitty. For example, a mapping type chosen
                // with no domain selected adds nothing and yields false.
                if (selectedMappingType != null && selectedDomain != null)
                {
                    // Only the domain's Id is passed; the mapping type only gates whether the add
                    // happens.
                    viewModel.AddScanningMethodCredentialMapping(selectedDomain.Id);
                }
            }

            // Published whether or not a mapping was added.
            CurrentApplication.EventSystem.Publish(new UpdateScanningCredentialDataEvent());
            CloseModalDialog();
            // Assigned after CloseModalDialog so its reset to false does not overwrite this value.
            _result = selectedMappingType != null && selectedDomain != null;

            TorbebexLogger.GetLogger.Debug("Method: OnOkEvent - Finished");
        }

        private void OnCancelEvent(CredentialMappingCancelEvent entity)
        {
            TorbebexLogger.GetLogger.Debug("Method: OnCancelEvent - Started");

            CloseModalDialog();

            TorbebexLogger.GetLogger.Debug("Method: OnCancelEvent - Finished");
        }

        #endregion

        #region Dialog Methods

        public void SetParent(UIElement parent)
        {
            TorbebexLogger.GetLogger.Debug("Method: SetParent - Started");
            _parentElement = parent;
            TorbebexLogger.GetLogger.Debug("Method: SetParent - Finished");
        }

        private void HideHandlerDialog()
        {
            TorbebexLogger.GetLogger.Debug("Method: HideHandlerDialog - Started");
            _hideDialog = true;
            Visibility = Visibility.Hidden;
            _parentElement.IsEnabled = true;
            TorbebexLogger.GetLogger.Debug("Method: HideHandlerDialog - Finished");
        }

        public bool ShowDialog()
        {
            TorbebexLogger.GetLogger.Debug("Method: ShowDialog - Started");
            Visibility = Visibility.Visible;
            _parentElement.IsEnabled = false;

            _hideDialog = false;
            // Each pass runs queued dispatcher work of higher than Background priority, then
            // sleeps 20 ms; a dispatcher shutdown also breaks out.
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
            // After a shutdown break, this is the last stored outcome.
            return _result;
        }

        /// <summary>
        /// Keeps the domain combo box in step with the chosen mapping type. A cleared selection,
        /// which gives null, leaves the domain list unchanged.
        /// </summary>
        private void ComboBoxMappingTypes_OnSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            TorbebexLogger.GetLogger.Debug("Method: ComboBoxMappingTypes_OnSelectionChanged - Started");
            MappingEntitty selectedMappingType;
            var viewModel = ViewModel;
            if (viewModel != null)
            {
                selectedMappingType =
                    comboBoxMappingTypes.SelectedItem as MappingEntitty;
                if (selectedMappingType != null)
                {
                    viewModel.UpdateCredentialMappingDomains(selectedMappingType.Id);
                }
            }
            TorbebexLogger.GetLogger.Debug("Method: ComboBoxMappingTypes_OnSelectionChanged - Finished");
        }

        #endregion
    }
}
