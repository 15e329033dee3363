namespace TORBEBEX.LayoutRootModule.ViewModels
{
    #region using
    using ApplicationLogger;
    using Core.Helpers;
    using Desktop.Common;
    using Desktop.Common.CustomEvents;
    using Microsoft.Practices.Prism.Mvvm;
    using Unity;
    using TORBEBEX.LayoutRootModule.Services;
    using ServiceStack.Text;
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows.Controls;
    using System.Windows.Data;
    #endregion

    /// <summary>
    /// Class WizardUserControlViewModel.
    /// </summary>
    public class WizardUserControlViewModel : BindableBase
    {
        #region [  SECTION: Variables and Properties - GET; SET  ]

        #region - Container settings -
        /// <summary>
        /// Gets or sets the unity container.
        /// </summary>
        /// <value>The unity container.</value>
        public IUnityContainer UnityContainer { get; set; }

        /// <summary>
        /// Gets the date time helper.
        /// </summary>
        /// <value>The date time helper.</value>
        public IDateTimeHelper DateTimeHelper
        {
            get
            {
                TorbebexLogger.GetLogger.Debug("Property GET: DateTimeHelper - Started");
                // Resolved from the container on every read rather than cached, so each access can
                // hand back a different instance depending on its registration; null while no
                // container has been assigned.
                return UnityContainer != null ? UnityContainer.Resolve<IDateTimeHelper>() : null;
            }
        }
        #endregion // - Container settings -

        #region - Service -
        /// <summary>
        /// Gets or sets the wizard service.
        /// </summary>
        /// <value>The wizard service.</value>
        private WizardService WizardService { get; set; }

        /// <summary>
        /// Gets or sets the wizard step entities.
        /// </summary>
        /// <value>The wizard step entities.</value>
        public List<WizardStep<UserControl>> WizardSteps
        {
            get
            {
                TorbebexLogger.GetLogger.Debug("Property GET: WizardSteps - Started");
                return _wizardSteps;
            }

            set
            {
                TorbebexLogger.GetLogger.Debug("Property SET: WizardSteps - Started");
                // SetProperty raises PropertyChanged only when the list reference changes, so
                // bound views see a replaced list but not items added to or removed from the same
                // list.
                SetProperty(ref _wizardSteps, value);
            }
        }

        /// <summary>
        /// The wizard step entities
        /// </summary>
        private List<WizardStep<UserControl>> _wizardSteps = null;
        #endregion // - Service -

        #region - UI Binding -

        /// <summary>
        /// Gets or sets the header title.
        /// </summary>
        /// <value>The header title.</value>
        public string HeaderTitle
        {
            get
            {
                TorbebexLogger.GetLogger.Debug("Property GET: HeaderTitle - Started");
                return _headerTitle;
            }

            set
            {
                TorbebexLogger.GetLogger.Debug("Property SET: HeaderTitle - Started");
                SetProperty(ref _headerTitle, value);
            }
        }
        private string _headerTitle = null;

        /// <summary>
        /// Gets or sets the body title.
        /// </summary>
        /// <value>The body title.</value>
        public string ContentTitle
        {
            get
            {
                TorbebexLogger.GetLogger.Debug("Property GET: ContentTitle - Started");
                return _contentTitle;
            }

            set
            {
                TorbebexLogger.GetLogger.Debug("Property SET: ContentTitle - Started");
                SetProperty(ref _contentTitle, value);
            }
        }
        private string _contentTitle = null;

        /// <summary>
        /// Gets or sets the body content.
        /// </summary>
        /// <value>The body content.</value>
        public UserControl BodyContent
        {
            get
            {
                TorbebexLogger.GetLogger.Debug("Property GET: BodyContent - Started");
                return _bodyContent;
            }

            set
            {
                TorbebexLogger.GetLogger.Debug("Property SET: BodyContent - Started");
                SetProperty(ref _bodyContent, value);
            }
        }
        private UserControl _bodyContent = null;
        #endregion // - UI Binding -

        #endregion // [  SECTION: Variables and Properties - GET; SET  ]

        #region [  SECTION: Constructors  ]
        /// <summary>
        /// Initializes a new instance of the <see cref="WizardUserControlViewModel"/> class.
        /// </summary>
        public WizardUserControlViewModel()
        {
            TorbebexLogger.GetLogger.Debug("Method: WizardUserControlViewModel - Started");

            // Runs before the event subscription, so the first step is built and shown without
            // passing through OnStepSelectedEvent.
            ClearWizard();
            
            // Step Selected Event Subscriber
            CurrentApplication.EventSystem.Subscribe<WizardStepSelectedEvent>(OnStepSelectedEvent);

            TorbebexLogger.GetLogger.Debug("Method: WizardUserControlViewModel - Finished");
        }
        #endregion // [  SECTION: Constructors -End  ]

        #region [  SECTION: Public Methods - Wizard Operations  ]

        /// <summary>
        /// Initializes the wizard UI.
        /// </summary>
        /// <param name="wizardStepType">Type of the wizard step.</param>
        public void InitializeWizardUi(string wizardStepType)
        {
            TorbebexLogger.GetLogger.Debug("Method: InitializeWizardUi - Started");
            TorbebexLogger.GetLogger.Trace("Method: InitializeWizardUi - Parameters {0}", wizardStepType.Dump());

            // The property getter resolves from the container on each read, so this check and the
            // call below each perform a separate resolve.
            if (DateTimeHelper != null)
            {
                DateTimeHelper.Now();
            }

            // Get selected step entities
            var wizardStepEntity = GetSelectedWizardEntity(wizardStepType);
            // An unknown step type leaves the titles, body and buttons exactly as they were, with
            // no error raised.
            if (wizardStepEntity != null)
            {
                // Set current active step and clear the previous selected
                ClearActiveElement();
                wizardStepEntity.IsActive = true;
                wizardStepEntity.IsEnabled = true;

                // Set header title
                HeaderTitle = wizardStepEntity.HeaderTitle;

                // Set body title
                ContentTitle = wizardStepEntity.ContentTitle;

                // Set body content if not already set
                if (wizardStepEntity.BodyContent == null)
                {
                    // The view type name is built from the step type, so each step type needs a
                    // UserControl of exactly that name in the Views.WizardSteps namespace of this
                    // assembly. CreateInstance returns null when no such type exists, leaving
                    // BodyContent null.
                    var classType = "TORBEBEX.LayoutRootModule.Views.WizardSteps." + wizardStepEntity.WizardStepType;
                    // The created control is stored on the step and reused on later visits, so
                    // whatever state the user entered in that step survives moving away and back.
                    wizardStepEntity.BodyContent = (UserControl)GetType().Assembly.CreateInstance(classType);
                }
                BodyContent = wizardStepEntity.BodyContent;

                // Update wizard navigation buttons, default as Previous is disabled
                UpdateWizardButtonControl(0);

                // Refresh ui binding
                CollectionViewSource.GetDefaultView(WizardSteps).Refresh();
            }

            TorbebexLogger.GetLogger.Debug("Method: InitializeWizardUi - Finished");
        } // End InitializeWizardUi()

        /// <summary>
        /// Gets the selected wizard entity.
        /// </summary>
        /// <param name="wizardStepType">Type of the wizard step.</param>
        /// <returns>WizardStepEntity.</returns>
        private WizardStep<UserControl> GetSelectedWizardEntity(string wizardStepType)
        {
            TorbebexLogger.GetLogger.Debug("Method: GetSelectedWizardEntity - Started");
            TorbebexLogger.GetLogger.Trace("Method: GetSelectedWizardEntity - Parameters {0}", wizardStepType.Dump());

            // Exact, case-sensitive match; when several steps share a type, only the first is
            // used.
            return WizardSteps.FirstOrDefault(x => x.WizardStepType.Equals(wizardStepType));
        } // End GetSelectedWizardEntity()

        /// <summary>
        /// Gets the selected wizard step entity.
        /// </summary>
        /// <returns>WizardStepEntity.</returns>
        public WizardStep<UserControl> GetActiveWizardStepEntity()
        {
            TorbebexLogger.GetLogger.Debug("Method: GetActiveWizardStepEntity - Started");

            // Returns null when no step is active.
            return WizardSteps.FirstOrDefault(x => x.IsActive);
        } // End GetActiveWizardStepEntity()

        /// <summary>
        /// Clears the active element.
        /// </summary>
        private void ClearActiveElement()
        {
            TorbebexLogger.GetLogger.Debug("Method: ClearActiveElement - Started");

            foreach (var wizardStep in WizardSteps)
            {
                wizardStep.IsActive = false;
            }

            TorbebexLogger.GetLogger.Debug("Method: ClearActiveElement - Finished");
        } // End ClearActiveElement()

        /// <summary>
        /// Initializes the wizard UI.
        /// </summary>
        /// <param name="currentActiveIndex">Index of the current active.</param>
        private void InitializeWizardUi(int currentActiveIndex)
        {
            TorbebexLogger.GetLogger.Debug("Method: InitializeWizardUi - Started");

            // InitializeWizardUi(string) clears the active flags again itself, so this call is
            // repeated work.
            ClearActiveElement();
            // No bounds check: an index outside 0..Count-1 throws ArgumentOutOfRangeException, so
            // Next and Previous must only run while the matching button is enabled.
            InitializeWizardUi(WizardSteps[currentActiveIndex].WizardStepType);
            // Republishes the button state with the real index, overriding the default of 0 sent
            // during the string overload.
            UpdateWizardButtonControl(currentActiveIndex);

            TorbebexLogger.GetLogger.Debug("Method: InitializeWizardUi - Finished");
        } // End InitializeWizardUi()

        /// <summary>
        /// Sets the next selected wizard step entity.
        /// </summary>
        public void SetNextActiveWizardStepEntity()
        {
            TorbebexLogger.GetLogger.Debug("Method: SetNextActiveWizardStepEntity - Started");

            var currentActiveIndex = GetCurrentActiveIndex();
            // For example, with step 2 of 4 active (index 1), the next index is 2. Stepping past
            // the last step throws.
            currentActiveIndex++;

            InitializeWizardUi(currentActiveIndex);

            TorbebexLogger.GetLogger.Debug("Method: SetNextActiveWizardStepEntity - Finished");
        } // End SetNextActiveWizardStepEntity()

        /// <summary>
        /// Sets the previous selected wizard step entity.
        /// </summary>
        public void SetPreviousActiveWizardStepEntity()
        {
            TorbebexLogger.GetLogger.Debug("Method: SetPreviousActiveWizardStepEntity - Started");

            var currentActiveIndex = GetCurrentActiveIndex();
            // Stepping back from the first step gives -1 and throws when indexed.
            currentActiveIndex--;

            InitializeWizardUi(currentActiveIndex);

            TorbebexLogger.GetLogger.Debug("Method: SetPreviousActiveWizardStepEntity - Finished");
        } // End SetPreviousActiveWizardStepEntity()

        /// <summary>
        /// Gets the index of the current selected.
        /// </summary>
        /// <returns>System.Int32.</returns>
        private int GetCurrentActiveIndex()
        {
            TorbebexLogger.GetLogger.Debug("Method: GetCurrentActiveIndex - Started");

            // Falls back to 0 when no step is active, so Next would then move to index 1 and
            // Previous to -1.
            var currentActiveIndex = 0;
            for (var i = 0; i < WizardSteps.Count; i++)
            {
                if (WizardSteps[i].IsActive)
                {
                    currentActiveIndex = i;
                    break;
                }
            }

            TorbebexLogger.GetLogger.Debug("Method: GetCurrentActiveIndex - Finished");
            return currentActiveIndex;
        } // End GetCurrentActiveIndex()

        /// <summary>
        /// Updates the wizard button control.
        /// </summary>
        /// <param name="currentActiveIndex">Index of the current active.</param>
        private void UpdateWizardButtonControl(int currentActiveIndex)
        {
            TorbebexLogger.GetLogger.Debug("Method: UpdateWizardButtonControl - Started");
            TorbebexLogger.GetLogger.Trace("Method: UpdateWizardButtonControl - Parameters {0}", currentActiveIndex.Dump());

            // Send event to enable/disable Previous button
            CurrentApplication.EventSystem.Publish(new WizardNavigationButtonChangeEvent
            {
                ClickedButton = WizardNavigationButtonType.Previous,
                IsButtonEnabled = currentActiveIndex != 0
            });

            // Send event to Display/Hide Finish button
            CurrentApplication.EventSystem.Publish(new WizardNavigationButtonFinishEvent
            {
                IsVisible = currentActiveIndex == (WizardSteps.Count - 1)
            });

            TorbebexLogger.GetLogger.Debug("Method: UpdateWizardButtonControl - Finished");
        } // End UpdateWizardButtonControl()
        #endregion // [  SECTION: Public Methods - Wizard Operations  ]

        #region [  SECTION: Private Methods  ]
        /// <summary>
        /// Called when [step selected event].
        /// </summary>
        /// <param name="wizardStep">The wizard step.</param>
        private void OnStepSelectedEvent(WizardStepSelectedEvent wizardStep)
        {
            TorbebexLogger.GetLogger.Debug("Method: OnStepSelectedEvent - Started");

            // Unlike Next and Previous, this may jump to any step type; an unknown type only
            // re-publishes the buttons for whichever step is still active.
            InitializeWizardUi(wizardStep.WizardStepType);

            // Update navigation wizard controls
            var currentActiveIndex = GetCurrentActiveIndex();
            UpdateWizardButtonControl(currentActiveIndex);

            TorbebexLogger.GetLogger.Debug("Method: OnStepSelectedEvent - Finished");
        } // End OnStepSelectedEvent()
        #endregion // [  SECTION: Private Methods - End  ]

        #region [  SECTION: Protected Methods  ]
        /// <summary>
        /// Clears the wizard.
        /// </summary>
        public void ClearWizard()
        {
            TorbebexLogger.GetLogger.Debug("Method: ClearWizard - Started");

            // A new service each time discards every cached step body, so all step views are
            // recreated on their next visit.
            WizardService = new WizardService();

            WizardSteps = WizardService.GetWizardSteps();
            // Always starts at StepA, whatever order GetWizardSteps returns the steps in.
            InitializeWizardUi(WizardStepType.StepA);

            TorbebexLogger.GetLogger.Debug("Method: ClearWizard - Finished");
        } // End ClearWizard()
        #endregion // [  SECTION: Protected Methods - End  ]
    } // End Class WizardUserControlViewModel : BindableBase
} // End Namespace
