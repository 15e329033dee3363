/*
 * Overlay wizard dialog driven by application events. The view starts collapsed and subscribes to
 * show, navigation, close and next-button events. A show event disables the parent element and
 * blocks in a dispatcher-pumping loop until a close (event, Escape or close button) resets the
 * view model to StepA and hides the overlay. SetParent must be called before any show or close,
 * and DataContext must hold a WizardUserControlViewModel before the container is assigned or the
 * dialog is closed.
 */
namespace TORBEBEX.LayoutRootModule.Views
{
    using System.Threading;
    using System.Windows;
    using System.Windows.Input;
    using System.Windows.Threading;
    using Desktop.Common;
    using Desktop.Common.CustomEvents;
    using Microsoft.Practices.Prism.Logging;
    using Unity;
    using TORBEBEX.ApplicationLogger;
    using TORBEBEX.Core.Helpers;
    using TORBEBEX.LayoutRootModule.ViewModels;

    /// <summary>
    /// Interaction logic for WizardUserControl.xaml
    /// </summary>
    public partial class WizardUserControl
    {
        #region Fields

        /// <summary>
        /// Loop flag for ShowDialog; HideHandlerDialog sets it true to end the wait.
        /// </summary>
        private bool _hideDialog;
        private UIElement _parentElement;
        /// <summary>
        /// Value ShowDialog returns; the navigation and close handlers assign it.
        /// </summary>
        private bool _result;
        private IUnityContainer _unityContainer;

        #endregion

        #region Properties

        public IUnityContainer UnityContainer
        {
            get
            {
                TorbebexLogger.GetLogger.Debug("Property GET: UnityContainer - Started");
                return _unityContainer;
            }

            set
            {
                TorbebexLogger.GetLogger.Debug("Property SET: UnityContainer - Started");
                _unityContainer = value;
                // The hard cast throws if DataContext holds another type; when DataContext is
                // still null, the container reaches the view model only on a later assignment.
                WizardUserControlViewModel viewModel = (WizardUserControlViewModel) DataContext;
                if (viewModel != null)
                {
                    viewModel.UnityContainer = value;
                }
            }
        }

        public ILoggerFacade LoggerFacade
        {
            get
            {
                TorbebexLogger.GetLogger.Debug("Property GET: LoggerFacade - Started");
                return UnityContainer?.Resolve<ILoggerFacade>();
            }
        }

        public IDateTimeHelper DateTimeHelper
        {
            get
            {
                TorbebexLogger.GetLogger.Debug("Property GET: DateTimeHelper - Started");
                return UnityContainer?.Resolve<IDateTimeHelper>();
            }
        }

        private WizardUserControlViewModel ViewModel
        {
            get
            {
                TorbebexLogger.GetLogger.Debug("Property GET: ViewModel - Started");
                return (WizardUserControlViewModel) DataContext;
            }
        }

        #endregion

        #region Constructor

        public WizardUserControl()
        {
            TorbebexLogger.GetLogger.Debug("Method: WizardUserControl - Started");

            _hideDialog = false;
            _result = false;

            InitializeComponent();
            // Hidden until a WizardDialogEvent arrives.
            Visibility = Visibility.Collapsed;
            CurrentApplication.EventSystem.Subscribe<WizardDialogEvent>(OnModalDialogShow);
            CurrentApplication.EventSystem.Subscribe<WizardNavigationButtonsEvent>(
                OnWizardNavigationButtonClicked);
            CurrentApplication.EventSystem.Subscribe<WizardDialogCloseEvent>(OnWizardDialogCloseEvent);
            CurrentApplication.EventSystem.Subscribe<WizardDisableNextButtonEvent>(
                OnWizardDisableNextButtonEvent);

            PreviewKeyUp += (sender, args) =>
                                {
                                    if (args.Key == Key.Escape)
                                    {
                                        // Escape takes the same close path as the close button,
                                        // passing null because the handler never reads its
                                        // argument.
                                        OnWizardDialogCloseEvent(null);
                                    }
                                };
            TorbebexLogger.GetLogger.Debug("Method: WizardUserControl - Finished");
        }

        #endregion

        #region Public Functions

        public void SetParent(UIElement parent)
        {
            TorbebexLogger.GetLogger.Debug("Method: SetParent - Started");

            _parentElement = parent;

            TorbebexLogger.GetLogger.Debug("Method: SetParent - Finished");
        }

        #endregion

        #region ModalDialog Private Functions

        private void HideHandlerDialog()
        {
            TorbebexLogger.GetLogger.Debug("Method: HideHandlerDialog - Started");

            _hideDialog = true;
            Visibility = Visibility.Collapsed;
            // Re-enables what ShowDialog disabled; throws if SetParent was never called.
            _parentElement.IsEnabled = true;

            TorbebexLogger.GetLogger.Debug("Method: HideHandlerDialog - Finished");
        }

        public bool ShowDialog(WizardDialogEvent entity)
        {
            TorbebexLogger.GetLogger.Debug("Method: ShowDialog - Started");

            Visibility = Visibility.Visible;
            // Blocks input to the rest of the layout while the wizard is shown, which is what
            // makes it modal.
            _parentElement.IsEnabled = false;
            _hideDialog = false;

            // Nested wait: each pass has the dispatcher run a no-op at Background priority, so
            // queued input, rendering and event handlers run first. This is how a close handler
            // can set _hideDialog while this call is still on the stack. Then it sleeps 20 ms.
            while (!_hideDialog)
            {
                // Leaves the loop during application shutdown so the wait cannot outlive the
                // dispatcher.
                if ((Dispatcher.HasShutdownStarted) || (Dispatcher.HasShutdownFinished))
                {
                    break;
                }

                Dispatcher.Invoke(DispatcherPriority.Background, new ThreadStart(delegate { }));
                Thread.Sleep(20);
            }

            TorbebexLogger.GetLogger.Debug("Method: ShowDialog - Finished");
            return _result;
        }

        private void OnModalDialogShow(WizardDialogEvent entity)
        {
            TorbebexLogger.GetLogger.Debug("Method: OnModalDialogShow - Started");

            // Tells subscribers to hide the report before the blocking wait starts, since nothing
            // after ShowDialog runs until the wizard closes.
            CurrentApplication.EventSystem.Publish(new ReportVisibilityEvent { IsVisible = false });

            ShowDialog(entity);

            TorbebexLogger.GetLogger.Debug("Method: OnModalDialogShow - Finished");
        }

        #endregion

        #region Private Functions

        private void OnWizardNavigationButtonClicked(WizardNavigationButtonsEvent entity)
        {
            TorbebexLogger.GetLogger.Debug("Method: OnWizardNavigationButtonClicked - Started");

            // Any navigation clears the result before the step changes.
            _result = false;

            // Button types other than Back and Next leave the step as is, as does a null view
            // model.
            switch (entity.ClickedButton)
            {
                case WizardNavigationButtonType.Back:
                    ViewModel?.SetPreviousActiveWizardStepEntity();
                    break;
                case WizardNavigationButtonType.Next:
                    ViewModel?.SetNextActiveWizardStepEntity();
                    break;
            }

            TorbebexLogger.GetLogger.Debug("Method: OnWizardNavigationButtonClicked - Finished");
        }

        private void OnWizardDisableNextButtonEvent(WizardDisableNextButtonEvent entity)
        {
            TorbebexLogger.GetLogger.Debug("Method: OnWizardDisableNextButtonEvent - Started");

            // Switches the whole navigation grid; any value other than true disables it.
            if (entity.IsEnabled == true)
            {
                navigationButtonsGrid.IsEnabled = true;
            }
            else
            {
                navigationButtonsGrid.IsEnabled = false;
            }

            TorbebexLogger.GetLogger.Debug("Method: OnWizardDisableNextButtonEvent - Finished");
        }

        private void OnWizardDialogCloseEvent(WizardDialogCloseEvent entity)
        {
            TorbebexLogger.GetLogger.Debug("Method: OnWizardDialogCloseEvent - Started");

            // Unlike the navigation handler, this dereferences ViewModel without a null check, so
            // DataContext must be set. Resetting to StepA means the next show starts from the
            // first step.
            ViewModel.InitializeWizardUi(WizardStepType.StepA);
            _result = false;
            // Ends the ShowDialog loop, so the event handler that opened the wizard finally
            // returns.
            HideHandlerDialog();

            TorbebexLogger.GetLogger.Debug("Method: OnWizardDialogCloseEvent - Finished");
        }

        private void buttonClose_OnClick(object sender, MouseButtonEventArgs e)
        {
            TorbebexLogger.GetLogger.Debug("Method: buttonClose_OnClick - Started");

            // Same close path as the Escape key.
            OnWizardDialogCloseEvent(null);

            TorbebexLogger.GetLogger.Debug("Method: OnWizardDialogCloseEvent - Finished");
        }

        #endregion
    }
}
