/*
 * Drives the wizard's Previous, Next and Finish buttons through bindable enabled and visibility
 * properties, and turns clicks into events on CurrentApplication.EventSystem. Previous and Next
 * clicks only publish a WizardNavigationButtonsEvent. The steps react elsewhere and report back
 * through subscribed events, which toggle enabled state or swap Next for Finish. A Finish click
 * stops any running discovery or scan, saves CurrentApplication.Wizard, closes the wizard dialog,
 * reports the outcome and resets the buttons to their starting state. The button state lives in
 * five backing fields, each changed through SetProperty so bindings are notified.
 */
using System;
using System.Windows;
using System.Windows.Input;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Interactivity.InteractionRequest;
using Microsoft.Practices.Prism.Mvvm;
using TORBEBEX.ApplicationLogger;
using TORBEBEX.Core.BOL.Managers;
using TORBEBEX.Desktop.Common;
using TORBEBEX.Desktop.Common.CustomEvents;
using TORBEBEX.LayoutRootModule.Services;

namespace TORBEBEX.LayoutRootModule.ViewModels
{
    public class WizardNavigationButtonsUserControlViewModel : BindableBase, IInteractionRequestAware
    {
        #region Private Members

        private Visibility _buttonFinishVisibility;
        private Visibility _buttonNextVisibility;
        private bool _buttonPreviousIsEnabled;
        private bool _buttonNextIsEnabled;

        /// <summary>
        /// Only OnWizardFinishEvent writes this. InitializerControl leaves it alone, so it starts
        /// false, and after a Finish click it keeps whatever the last WizardFinishEvent set while
        /// Finish is hidden.
        /// </summary>
        private bool _buttonFinishIsEnabled;

        #endregion

        #region Constructors

        public WizardNavigationButtonsUserControlViewModel()
        {
            TorbebexLogger.GetLogger.Debug("Method: WizardNavigationButtonsUserControlViewModel - Started");

            // This runs before the event subscriptions so the buttons start as Previous disabled,
            // Next shown and enabled and Finish hidden.
            InitializerControl();

            // Built without a can-execute delegate, so each command always reports itself
            // executable; whether a button is usable comes from the IsEnabled and Visibility
            // properties below.
            SelectPreviousButtonCommand = new DelegateCommand(OnSelectPreviousButtonCommand);
            SelectNextButtonCommand = new DelegateCommand(OnSelectNextButtonCommand);
            SelectFinishButtonCommand = new DelegateCommand(OnSelectFinishButtonCommand);

            // Other wizard parts steer the buttons through these: change events set Previous or
            // Next enabled, and the two finish events swap Next for Finish.
            CurrentApplication.EventSystem.Subscribe<WizardNavigationButtonChangeEvent>(OnWizardNavigationButtonChanged);
            CurrentApplication.EventSystem.Subscribe<WizardNavigationButtonFinishEvent>(OnWizardNavigationButtonFinishEvent);
            CurrentApplication.EventSystem.Subscribe<WizardFinishEvent>(OnWizardFinishEvent);
            TorbebexLogger.GetLogger.Debug("Method: WizardNavigationButtonsUserControlViewModel - Finished");
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Shows Finish and collapses Next in both branches; IsVisible only decides whether Finish
        /// is enabled. Step C publishes this with IsVisible false when its credential check fails,
        /// which gives a visible but disabled Finish.
        /// </summary>
        private void OnWizardFinishEvent(WizardFinishEvent entity)
        {
            TorbebexLogger.GetLogger.Debug("Method: OnWizardFinishEvent - Started");
            if (entity.IsVisible)
            {
                ButtonFinishVisibility = Visibility.Visible;
                ButtonFinishIsEnabled = true;
                ButtonNextVisibility = Visibility.Collapsed;
            }
            else
            {
                ButtonFinishIsEnabled = false;
                ButtonFinishVisibility = Visibility.Visible;
                ButtonNextVisibility = Visibility.Collapsed;
            }
            TorbebexLogger.GetLogger.Debug("Method: OnWizardFinishEvent - Finished");
        }
        /// <summary>
        /// Resets to the first-step layout: Previous disabled, Next shown, Finish collapsed. Called
        /// from the constructor and again at the end of a Finish click, so the buttons start over
        /// for the next run.
        /// </summary>
        private void InitializerControl()
        {
            TorbebexLogger.GetLogger.Debug("Method: InitializerControl - Started");
            ButtonPreviousIsEnabled = false;
            // No step disables Next alone: step A's range check disables the wizard's whole
            // button row instead.
            ButtonNextIsEnabled = true;
            ButtonNextVisibility = Visibility.Visible;
            ButtonFinishVisibility = Visibility.Collapsed;
            TorbebexLogger.GetLogger.Debug("Method: InitializerControl - Finished");
        }

        #endregion

        #region Public members

        public ICommand SelectPreviousButtonCommand { get; private set; }
        public ICommand SelectNextButtonCommand { get; private set; }
        public ICommand SelectFinishButtonCommand { get; private set; }

        /// <summary>
        /// Each accessor writes a debug log line on every binding read or write. SetProperty raises
        /// PropertyChanged only when the value differs, so assigning the same value again notifies
        /// nothing.
        /// </summary>
        public bool ButtonPreviousIsEnabled
        {
            get
            {
                TorbebexLogger.GetLogger.Debug("Property GET: ButtonPreviousIsEnabled - Started");
                return _buttonPreviousIsEnabled;
            }
            set
            {
                TorbebexLogger.GetLogger.Debug("Property SET: ButtonPreviousIsEnabled - Started");
                SetProperty(ref _buttonPreviousIsEnabled, value);
            }
        }

        public bool ButtonNextIsEnabled
        {
            get
            {
                TorbebexLogger.GetLogger.Debug("Property GET: ButtonNextIsEnabled - Started");
                return _buttonNextIsEnabled;
            }
            set
            {
                TorbebexLogger.GetLogger.Debug("Property SET: ButtonNextIsEnabled - Started");
                SetProperty(ref _buttonNextIsEnabled, value);
            }
        }

        public bool ButtonFinishIsEnabled
        {
            get
            {
                TorbebexLogger.GetLogger.Debug("Property GET: ButtonFinishIsEnabled - Started");
                return _buttonFinishIsEnabled;
            }
            set
            {
                TorbebexLogger.GetLogger.Debug("Property SET: ButtonFinishIsEnabled - Started");
                SetProperty(ref _buttonFinishIsEnabled, value);
            }
        }

        public Visibility ButtonFinishVisibility
        {
            get
            {
                TorbebexLogger.GetLogger.Debug("Property GET: ButtonFinishVisibility - Started");
                return _buttonFinishVisibility;
            }
            set
            {
                TorbebexLogger.GetLogger.Debug("Property SET: ButtonFinishVisibility - Started");
                SetProperty(ref _buttonFinishVisibility, value);
            }
        }

        public Visibility ButtonNextVisibility
        {
            get
            {
                TorbebexLogger.GetLogger.Debug("Property GET: ButtonNextVisibility - Started");
                return _buttonNextVisibility;
            }
            set
            {
                TorbebexLogger.GetLogger.Debug("Property SET: ButtonNextVisibility - Started");
                SetProperty(ref _buttonNextVisibility, value);
            }
        }
        #region Events

        /// <summary>
        /// IInteractionRequestAware members, which the hosting Prism interaction request action can
        /// set when it shows the view.
        /// </summary>
        public INotification Notification { get; set; }

        public Action FinishInteraction { get; set; }

        #endregion

        #region Methods

        /// <summary>
        /// Only announces the click; moving back a step and adjusting buttons is left to
        /// subscribers of WizardNavigationButtonsEvent.
        /// </summary>
        private void OnSelectPreviousButtonCommand()
        {
            TorbebexLogger.GetLogger.Debug("Method: OnSelectPreviousButtonCommand - Started");
            CurrentApplication.EventSystem.Publish(new WizardNavigationButtonsEvent
            {
                ClickedButton = WizardNavigationButtonType.Previous
            });
            TorbebexLogger.GetLogger.Debug("Method: OnSelectPreviousButtonCommand - Finished");
        }

        private void OnSelectNextButtonCommand()
        {
            TorbebexLogger.GetLogger.Debug("Method: OnSelectNextButtonCommand - Started");

            CurrentApplication.EventSystem.Publish(new WizardNavigationButtonsEvent
            {
                ClickedButton = WizardNavigationButtonType.Next
            });
            TorbebexLogger.GetLogger.Debug("Method: OnSelectNextButtonCommand - Finished");
        }

        /// <summary>
        /// Records the completion metric, stops any running discovery and scan, then saves
        /// CurrentApplication.Wizard; the metric is recorded whatever the save returns.
        /// </summary>
        private void OnSelectFinishButtonCommand()
        {
            TorbebexLogger.GetLogger.Debug("Method: OnSelectFinishButtonCommand - Started");
            MetricsCollectionManager.EventOccured(MetricsEvent.WizardCompleted, null);
            // Each manager is checked for null before IsRunning is read; && short-circuits, so a
            // missing manager is skipped instead of throwing.
            if (CurrentApplication.NetworkExplorer.DiscoveryManager != null && CurrentApplication.NetworkExplorer.DiscoveryManager.IsRunning)
            {
                CurrentApplication.NetworkExplorer.DiscoveryManager.StopScanning();
            }
            if (CurrentApplication.NetworkExplorer.ScanManager != null && CurrentApplication.NetworkExplorer.ScanManager.IsRunning)
            {
                CurrentApplication.NetworkExplorer.ScanManager.StopScanning();
            }

            var wizardService = new WizardService();
            var saveResult = wizardService.WizardSave(CurrentApplication.Wizard);

            // The dialog close is published before the outcome dialog and for both results, so the
            // wizard closes whether or not the save worked.
            CurrentApplication.EventSystem.Publish(new WizardDialogCloseEvent());

            // Only a successful save publishes WizardCompleteEvent and calls DiscoverLast; on
            // failure just an error dialog is shown and no discovery is started from here.
            if (saveResult)
            {
                CurrentApplication.EventSystem.Publish(new ModalDialogEvent
                {
                    Title = "Saved successfully",
                    Message = "New scanning data saved successfully. Scanning process will be starting immediately",
                    DialogType = ModalDialogType.Ok
                });
                CurrentApplication.EventSystem.Publish(new WizardCompleteEvent {IsComplete = true});
                CurrentApplication.DiscoverLast();
            }
            else
            {
                CurrentApplication.EventSystem.Publish(new ModalDialogEvent
                {
                    Title = "Interal error",
                    Message = "Please try again later",
                    DialogType = ModalDialogType.Error
                });
            }

            // These three events and the reset below run after success and failure alike, so the
            // report is made visible and credential and method updates are requested either way.
            CurrentApplication.EventSystem.Publish(new ReportVisibilityEvent{IsVisible = true});
            CurrentApplication.EventSystem.Publish(new UpdateScanningCredentialDataEvent());
            CurrentApplication.EventSystem.Publish(new UpdateScanningMethodsEvent());

            InitializerControl();
            TorbebexLogger.GetLogger.Debug("Method: OnSelectFinishButtonCommand - Finished");
        }

        #region Handled Events

        /// <summary>
        /// Swaps Next and Finish visibility without touching either enabled flag: IsVisible true
        /// shows Finish and collapses Next, and false does the reverse. Every method here that sets
        /// one of these two visibilities sets the other to the opposite, so exactly one of them is
        /// shown.
        /// </summary>
        private void OnWizardNavigationButtonFinishEvent(WizardNavigationButtonFinishEvent entity)
        {
            TorbebexLogger.GetLogger.Debug("Method: OnWizardNavigationButtonFinishEvent - Started");
            if (entity.IsVisible)
            {
                ButtonFinishVisibility = Visibility.Visible;
                ButtonNextVisibility = Visibility.Collapsed;
            }
            else
            {
                ButtonFinishVisibility = Visibility.Collapsed;
                ButtonNextVisibility = Visibility.Visible;
            }
            TorbebexLogger.GetLogger.Debug("Method: OnWizardNavigationButtonFinishEvent - Finished");
        }

        /// <summary>
        /// Only Previous and Next are handled; any other ClickedButton value falls through the
        /// switch and changes nothing. Example: ClickedButton Next with IsButtonEnabled false sets
        /// ButtonNextIsEnabled false and leaves Previous as it was.
        /// </summary>
        private void OnWizardNavigationButtonChanged(WizardNavigationButtonChangeEvent entity)
        {
            TorbebexLogger.GetLogger.Debug("Method: OnWizardNavigationButtonChanged - Started");
            switch (entity.ClickedButton)
            {
                case WizardNavigationButtonType.Previous:
                    ButtonPreviousIsEnabled = entity.IsButtonEnabled;
                    break;
                case WizardNavigationButtonType.Next:
                    ButtonNextIsEnabled = entity.IsButtonEnabled;
                    break;
            }
            TorbebexLogger.GetLogger.Debug("Method: OnWizardNavigationButtonChanged - Finished");
        }

        #endregion

        #endregion

        #endregion
    }
}
