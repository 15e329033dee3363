using System.Windows;
using Microsoft.Practices.Prism.Mvvm;
using TORBEBEX.ApplicationLogger;
using TORBEBEX.Desktop.Common;
using TORBEBEX.Desktop.Common.CustomEvents;
using ServiceStack.Text;

namespace TORBEBEX.MainModule.ViewModels
{
    /// <summary>
    /// View model for Main Control
    /// </summary>
    public class MainHolderViewModel : BindableBase
    {
        #region Constructor
        /// <summary>
        /// Constructor
        /// </summary>
        public MainHolderViewModel()
        {
            // The view model is created with no arguments and reaches the event system through the
            // static CurrentApplication, so subscriptions happen once per instance.
            TorbebexLogger.GetLogger.Debug("Method: MainHolderViewModel - Started");
            // Initial Hide
            HideAllElements();

            // Set to show by default
            MainContentRegionVisibility = Visibility.Visible;

            // Button handler for Scanning Options (Queue)
            // If user clicked on the "Scanning Button Queue" make main content region invisible and make options queue visible
            CurrentApplication.EventSystem.Subscribe<ScanningOptionsQueueEvent>(OnScanningOptionsQueueEvent);

            // Button handler for Scanning Options (Screen)
            // If running scan from the options make main content region invisible and make options scan screen visible
            CurrentApplication.EventSystem.Subscribe<ScanningOptionsScreenEvent>(OnScanningOptionsScreenEvent);

            // Button handler for Reports (Completed Scan)
            CurrentApplication.EventSystem.Subscribe<GenerateReportEvent>(OnGenerateReportEvent);

            // Button handler for Scan Queue
            CurrentApplication.EventSystem.Subscribe<ScanDetailsEvent>(OnScanDetailsEvent);

            // Button handler for Scanning Methods
            CurrentApplication.EventSystem.Subscribe<ScanningMethodsEvent>(OnScanningMethodsEvent);

            // Button handler for Credentials
            CurrentApplication.EventSystem.Subscribe<ManageUsersEvent>(OnManageCredentialsEvent);
            TorbebexLogger.GetLogger.Debug("Method: MainHolderViewModel - Finished");
        }
        #endregion

        #region Private Method(s)
        /// <summary>
        /// Hides all user elements from the page
        /// </summary>
        private void HideAllElements()
        {
            TorbebexLogger.GetLogger.Debug("Method: HideAllElements - Started");
            // Backing fields start at Visible, the enum's zero value, so this reset is what
            // collapses every panel before the constructor shows the main content.
            MainContentRegionVisibility = Visibility.Collapsed;
            OptionsRegionVisibility = Visibility.Collapsed;

            OptionsScanQueueVisibility = Visibility.Collapsed;
            OptionsScanDetailsVisibility = Visibility.Collapsed;
            OptionsScanningMethodsVisibility = Visibility.Collapsed;
            OptionsManageCredentialsVisibility = Visibility.Collapsed;
            TorbebexLogger.GetLogger.Debug("Method: HideAllElements - Finished");
        }

        /// <summary>
        /// This event will hide all elements on the page, then make visible elements regarding it's parameters
        /// </summary>
        /// <param name="entity">Event parameters</param>
        private void OnScanningOptionsQueueEvent(ScanningOptionsQueueEvent entity)
        {
            TorbebexLogger.GetLogger.Debug("Method: OnScanningOptionsQueueEvent - Started");
            TorbebexLogger.GetLogger.Trace("Method: OnScanningOptionsQueueEvent - Parameters {0}", entity.Dump());
            // Each handler collapses the other five panels before showing its own, so at most one
            // panel is Visible after a show event. Setting the visible one last means no two
            // panels are briefly shown together.
            if (entity.Visibility == Visibility.Visible)
            {
                MainContentRegionVisibility = Visibility.Collapsed;
                OptionsRegionVisibility = Visibility.Collapsed;
                OptionsScanDetailsVisibility = Visibility.Collapsed;
                OptionsScanningMethodsVisibility = Visibility.Collapsed;
                OptionsManageCredentialsVisibility = Visibility.Collapsed;
                OptionsScanQueueVisibility = Visibility.Visible;
            }
            else HideAllElements();
            TorbebexLogger.GetLogger.Debug("Method: OnScanningOptionsQueueEvent - Finished");
        }

        /// <summary>
        /// This event will hide all elements on the page, then make visible elements regarding it's parameters
        /// </summary>
        /// <param name="entity">Event parameters</param>
        private void OnScanningOptionsScreenEvent(ScanningOptionsScreenEvent entity)
        {
            TorbebexLogger.GetLogger.Debug("Method: OnScanningOptionsScreenEvent - Started");
            TorbebexLogger.GetLogger.Trace("Method: OnScanningOptionsScreenEvent - Parameters {0}", entity.Dump());
            if (entity.Visibility == Visibility.Visible)
            {
                // Shows the scan options panel; it keeps the invariant that exactly one of the six
                // panels is Visible after a show event.
                MainContentRegionVisibility = Visibility.Collapsed;
                OptionsScanQueueVisibility = Visibility.Collapsed;
                OptionsScanDetailsVisibility = Visibility.Collapsed;
                OptionsScanningMethodsVisibility = Visibility.Collapsed;
                OptionsManageCredentialsVisibility = Visibility.Collapsed;
                OptionsRegionVisibility = Visibility.Visible;
            }
            else HideAllElements();
            TorbebexLogger.GetLogger.Debug("Method: OnScanningOptionsScreenEvent - Finished");
        }

        /// <summary>
        /// This event will hide all elements on the page, then make visible elements regarding it's parameters
        /// </summary>
        /// <param name="entity">Event parameters</param>
        private void OnGenerateReportEvent(GenerateReportEvent entity)
        {
            TorbebexLogger.GetLogger.Debug("Method: OnGenerateReportEvent - Started");
            TorbebexLogger.GetLogger.Trace("Method: OnGenerateReportEvent - Parameters {0}", entity.Dump());
            // A GenerateReportEvent that asks to be shown returns the screen to the main content
            // region, not to a separate report panel.
            if (entity.Visibility == Visibility.Visible)
            {
                OptionsScanQueueVisibility = Visibility.Collapsed;
                OptionsRegionVisibility = Visibility.Collapsed;
                OptionsScanDetailsVisibility = Visibility.Collapsed;
                OptionsScanningMethodsVisibility = Visibility.Collapsed;
                OptionsManageCredentialsVisibility = Visibility.Collapsed;
                MainContentRegionVisibility = Visibility.Visible;
            }
            else HideAllElements();
            TorbebexLogger.GetLogger.Debug("Method: OnGenerateReportEvent - Finished");
        }

        /// <summary>
        /// This event will hide all elements on the page, then make visible elements regarding it's parameters
        /// </summary>
        /// <param name="entity">Event parameters</param>
        private void OnScanDetailsEvent(ScanDetailsEvent entity)
        {
            TorbebexLogger.GetLogger.Debug("Method: OnScanDetailsEvent - Started");
            TorbebexLogger.GetLogger.Trace("Method: OnScanDetailsEvent - Parameters {0}", entity.Dump());
            // Shows the scan details panel; a hide event collapses all six panels rather than
            // restoring the previous one.
            if (entity.Visibility == Visibility.Visible)
            {
                OptionsScanQueueVisibility = Visibility.Collapsed;
                OptionsRegionVisibility = Visibility.Collapsed;
                MainContentRegionVisibility = Visibility.Collapsed;
                OptionsScanningMethodsVisibility = Visibility.Collapsed;
                OptionsManageCredentialsVisibility = Visibility.Collapsed;
                OptionsScanDetailsVisibility = Visibility.Visible;
            }
            else HideAllElements();
            TorbebexLogger.GetLogger.Debug("Method: OnScanDetailsEvent - Finished");
        }

        /// <summary>
        /// This event will hide all elements on the page, then make visible elements regarding it's parameters
        /// </summary>
        /// <param name="entity">Event parameters</param>
        private void OnScanningMethodsEvent(ScanningMethodsEvent entity)
        {
            TorbebexLogger.GetLogger.Debug("Method: OnScanningMethodsEvent - Started");
            TorbebexLogger.GetLogger.Trace("Method: OnScanningMethodsEvent - Parameters {0}", entity.Dump());
            // Shows the scanning methods panel and collapses the others; a hide event collapses
            // all six.
            if (entity.Visibility == Visibility.Visible)
            {
                OptionsScanQueueVisibility = Visibility.Collapsed;
                OptionsRegionVisibility = Visibility.Collapsed;
                MainContentRegionVisibility = Visibility.Collapsed;
                OptionsScanDetailsVisibility = Visibility.Collapsed;
                OptionsManageCredentialsVisibility = Visibility.Collapsed;
                OptionsScanningMethodsVisibility = Visibility.Visible;
            }
            else HideAllElements();
            TorbebexLogger.GetLogger.Debug("Method: OnScanningMethodsEvent - Finished");
        }

        /// <summary>
        /// This event will hide all elements on the page, then make visible elements regarding it's parameters
        /// </summary>
        /// <param name="entity">Event parameters</param>
        private void OnManageCredentialsEvent(ManageUsersEvent entity)
        {
            TorbebexLogger.GetLogger.Debug("Method: OnManageCredentialsEvent - Started");
            TorbebexLogger.GetLogger.Trace("Method: OnManageCredentialsEvent - Parameters {0}", entity.Dump());
            // Shows the credentials panel and collapses the others; a hide event collapses all
            // six.
            if (entity.Visibility == Visibility.Visible)
            {
                OptionsScanQueueVisibility = Visibility.Collapsed;
                OptionsRegionVisibility = Visibility.Collapsed;
                MainContentRegionVisibility = Visibility.Collapsed;
                OptionsScanDetailsVisibility = Visibility.Collapsed;
                OptionsScanningMethodsVisibility = Visibility.Collapsed;
                OptionsManageCredentialsVisibility = Visibility.Visible;
            }
            else HideAllElements();
            TorbebexLogger.GetLogger.Debug("Method: OnManageCredentialsEvent - Finished");
        }
        #endregion

        #region Property
        /// <summary>
        /// Default value is Visible until HideAllElements runs in the constructor.
        /// </summary>
        private Visibility _mainContentRegionVisibility;

        /// <summary>
        /// Property for MainContentRegionVisibility
        /// </summary>
        public Visibility MainContentRegionVisibility
        {
            get
            {
                TorbebexLogger.GetLogger.Debug("Property: MainContentRegionVisibility - Started");
                return _mainContentRegionVisibility;
            }
            set
            {
                TorbebexLogger.GetLogger.Debug("Property Get: MainContentRegionVisibility - Started");
                // SetProperty raises PropertyChanged only when the value differs, so repeated
                // collapse calls in the handlers do not trigger extra binding updates.
                SetProperty(ref _mainContentRegionVisibility,value);
                TorbebexLogger.GetLogger.Debug("Property Get: MainContentRegionVisibility - Finished");
                // Logged after SetProperty, so the trace shows the value the property now holds,
                // whether or not it changed.
                TorbebexLogger.GetLogger.Trace("Property Get: MainContentRegionVisibility - Property {0}", value.Dump());
            }
        }


        private Visibility _optionsRegionVisibility;

        /// <summary>
        /// Property for OptionsRegionVisibility
        /// </summary>
        public Visibility OptionsRegionVisibility
        {
            get
            {
                TorbebexLogger.GetLogger.Debug("Property: OptionsRegionVisibility - Started");
                return _optionsRegionVisibility;
            }
            set
            {
                TorbebexLogger.GetLogger.Debug("Property Get: OptionsRegionVisibility - Started");
                // Bound visibility for the scan options panel, shown by
                // ScanningOptionsScreenEvent.
                SetProperty(ref _optionsRegionVisibility, value);
                TorbebexLogger.GetLogger.Debug("Property Get: OptionsRegionVisibility - Finished");
                TorbebexLogger.GetLogger.Trace("Property Get: OptionsRegionVisibility - Parameters {0}", value.Dump());
            }
        }


        private Visibility _optionsScanQueueVisibility;

        /// <summary>
        /// Property for OptionsScanQueueVisibility
        /// </summary>
        public Visibility OptionsScanQueueVisibility
        {
            get
            {
                TorbebexLogger.GetLogger.Debug("Property: OptionsScanQueueVisibility - Started");
                return _optionsScanQueueVisibility;
            }
            set
            {
                TorbebexLogger.GetLogger.Debug("Property Get: OptionsScanQueueVisibility - Started");
                // Bound visibility for the scan queue panel, shown by ScanningOptionsQueueEvent.
                SetProperty(ref _optionsScanQueueVisibility,value);
                TorbebexLogger.GetLogger.Debug("Property Get: OptionsScanQueueVisibility - Finished");
                TorbebexLogger.GetLogger.Trace("Property Get: OptionsScanQueueVisibility - Parameters {0}", value.Dump());
            }
        }


        private Visibility _optionsScanDetailsVisibility;
        
        /// <summary>
        /// Property for OptionsScanDetailsVisibility
        /// </summary>
        public Visibility OptionsScanDetailsVisibility
        {
            get
            {
                TorbebexLogger.GetLogger.Debug("Property: OptionsScanDetailsVisibility - Started");
                return _optionsScanDetailsVisibility;
            }
            set
            {
                TorbebexLogger.GetLogger.Debug("Property Get: OptionsScanDetailsVisibility - Started");
                // Bound visibility for the scan details panel, shown by ScanDetailsEvent.
                SetProperty(ref _optionsScanDetailsVisibility,value);
                TorbebexLogger.GetLogger.Debug("Property Get: OptionsScanDetailsVisibility - Started");
                TorbebexLogger.GetLogger.Trace("Property Get: OptionsScanDetailsVisibility - Parameters {0}", value.Dump());
            }
        }


        private Visibility _optionsScanningMethodsVisibility;

        /// <summary>
        /// Property for OptionsScanningMethodsVisibility
        /// </summary>
        public Visibility OptionsScanningMethodsVisibility
        {
            get
            {
                TorbebexLogger.GetLogger.Debug("Property: OptionsScanningMethodsVisibility - Started");
                return _optionsScanningMethodsVisibility;
            }
            set
            {
                TorbebexLogger.GetLogger.Debug("Property Get: OptionsScanningMethodsVisibility - Started");
                // Bound visibility for the scanning methods panel, shown by ScanningMethodsEvent.
                SetProperty(ref _optionsScanningMethodsVisibility,value);
                TorbebexLogger.GetLogger.Debug("Property Get: OptionsScanningMethodsVisibility - Finished");
                TorbebexLogger.GetLogger.Trace("Property Get: OptionsScanningMethodsVisibility - Parameters {0}", value.Dump());
            }
        }


        private Visibility _optionsManageCredentialsVisibility;

        /// <summary>
        /// Property for OptionsManageCredentialsVisibility
        /// </summary>
        public Visibility OptionsManageCredentialsVisibility
        {
            get
            {
                TorbebexLogger.GetLogger.Debug("Property: OptionsManageCredentialsVisibility - Started");
                return _optionsManageCredentialsVisibility;
            }
            set
            {
                TorbebexLogger.GetLogger.Debug("Property Get: OptionsManageCredentialsVisibility - Started");
                // Bound visibility for the credentials panel, shown by ManageUsersEvent and
                // collapsed by any panel's hide event through HideAllElements.
                SetProperty(ref _optionsManageCredentialsVisibility, value);
                TorbebexLogger.GetLogger.Debug("Property Get: OptionsManageCredentialsVisibility - Finished");
                // Written at Debug level, so this value appears whenever debug logging is on, not
                // only with tracing.
                TorbebexLogger.GetLogger.Debug("Property Get: OptionsManageCredentialsVisibility - Parameters {0}", value.Dump());
            }
        }
        #endregion
    }
}
