/*
 * Backs the scanning-methods options view. It loads Active Directory domains, OU filters,
 * workgroups, IP ranges and three enable flags from IOptionsScanMethodsService, exposes them as
 * bindable properties, and wires the commands that add, update and remove rows or toggle each
 * method. Data comes in through OnUpdateScanningMethodsEvent, which runs once in the constructor
 * and again each time UpdateScanningMethodsEvent is published, including by the remover and enable
 * commands after they change data. Add-row commands edit the current lists in place and refresh
 * their collection views, while scan-all requests arrive as events and are handed to the service.
 */
namespace TORBEBEX.OptionsScanningMethodsModule.ViewModels
{
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows.Data;
    using System.Windows.Input;

    using Desktop.Common;
    using Desktop.Common.CustomEvents;
    using Microsoft.Practices.Prism.Commands;
    using Microsoft.Practices.Prism.Logging;
    using Microsoft.Practices.Prism.Mvvm;
    using Unity;
    using MenuModule.ViewModels.Commands;
    using TORBEBEX.ApplicationLogger;
    using ServiceStack.Text;
    using Services;
    using ViewModels.Commands;

    /// <summary>
    /// Derives from Prism BindableBase, so each property setter below raises PropertyChanged
    /// through SetProperty.
    /// </summary>
    public class ScanningMethodsViewModel : BindableBase
    {
        #region Private-Fields

        private List<ActiveDirectoryInformation> _activeDirectoryDomainList;

        private List<ActiveDirectoryOuFilter> _activeDirectoryOuFilterList;

        private List<IpAddressRange> _ipAddressRangeList;

        private bool _isActiveDirectoryScanningEnable;

        private bool _isIpAddressScanningEnable;

        private bool _isWorkgroupScanningEnable;

        /// <summary>
        /// Replaced on every reload by a fresh resolve from the Unity container; the event lambdas
        /// and the row-update methods read this field at call time.
        /// </summary>
        private IOptionsScanMethodsService _service;

        private List<Workgroup> _workgroupList;

        #endregion

        #region Constructors

        public ScanningMethodsViewModel()
        {
            TorbebexLogger.GetLogger.Debug("Method: ScanningMethodsViewModel - Started");

            // Called directly with a null event before anything else, so _service is resolved and
            // the lists are filled; the commands built below receive that instance, and the
            // add-row methods need non-null lists.
            OnUpdateScanningMethodsEvent(null);
            // Subscribing here makes later UpdateScanningMethodsEvent publications, for example
            // from the remover commands, reload all lists and flags.
            CurrentApplication.EventSystem.Subscribe<UpdateScanningMethodsEvent>(OnUpdateScanningMethodsEvent);

            // Each BaseCommand-derived command keeps the service instance passed here, even after
            // a reload assigns a new one to _service.
            ActiveDirectoryDomainRemoveCommand = new ActiveDirectoryDomainRemover(_service);
            IpAddressRangeRemoveCommand = new IpAddressRangeRemover(_service);
            IpAddressRangeUpdateCommand = new IpAddressRangeUpdater(_service);
            WorkgroupRemoveCommand = new WorkgroupRemover(_service);
            ActiveDirectoryOuFilterRemoveCommand = new ActiveDirectoryOuFilterRemover(_service);

            EnableActiveDirectoryCommand = new EnableActiveDirectoryCommand(_service);
            EnableIpAddressScanningCommand = new EnableIpAddressScanningCommand(_service);
            EnableWorkgroupScanningCommand = new EnableWorkgroupScanningCommand(_service);

            // These three register the scan-all event handlers and create the scan-all commands;
            // the handlers are what call the service.
            InitializeScanAllEnabledIpAddressesCommand();
            InializeScanAllEnabledWorkgroupsCommand();
            InializeScanAllEnabledDomainsCommand();

            // Add-row commands are Prism DelegateCommands bound to the private methods below; they
            // take no parameter and are always executable.
            ActiveDirectoryDomainAddRowCommand = new DelegateCommand(OnActiveDirectoryDomainAddRowCommand);
            IpAddressRangeAddRowCommand = new DelegateCommand(OnIpAddressRangeAddRowCommand);
            IpAddressRangeAddCredentialCommand = new IpAddressRangeAddCredential(_service);
            WorkgroupAddRowCommand = new DelegateCommand(OnWorkgroupAddRowCommand);
            ActiveDirectoryDomainOuFilterAddRowCommand = new DelegateCommand(OnActiveDirectoryDomainOuFilterAddRowCommand);

            TorbebexLogger.GetLogger.Debug("Method: ScanningMethodsViewModel - Finished");
        }

        private void InitializeScanAllEnabledIpAddressesCommand()
        {
            TorbebexLogger.GetLogger.Debug("Method: InitializeScanAllEnabledIpAddressesCommand - Started");

            TorbebexLogger.GetLogger.Debug("Stan All Enabled IP Ranges Now - Started");

            // The handler reads _service when the event arrives, not when it is registered, so it
            // uses the instance from the latest reload and does nothing while that is null.
            CurrentApplication.EventSystem.Subscribe<ScanAllEnabledIpAddressExecuteEvent>(
                obj =>
                    {
                        if (_service != null)
                        {
                            TorbebexLogger.GetLogger.Trace(
                                "Delegate: ScanAllEnabledIpAddressExecuteEvent Parameter {0}", 
                                TypeSerializer.Dump(obj));

                            _service.ScanAllEnabledIpAddresses();
                        }
                    });

            // The command object takes no service; in this class the scan is started only by the
            // handler subscribed above.
            ScanAllEnabledIpAddressesCommand = new ScanAllEnabledIpAddressesCommand();

            TorbebexLogger.GetLogger.Debug("Stan All Enabled IP Ranges Now - Finished");

            TorbebexLogger.GetLogger.Debug("Method: InitializeScanAllEnabledIpAddressesCommand - Finished");
        }

        private void InializeScanAllEnabledWorkgroupsCommand()
        {
            TorbebexLogger.GetLogger.Debug("Method: InializeScanAllEnabledWorkgroupsCommand - Started");

            // Same pattern as the IP handler: on each ScanAllEnabledWorkgroupsExecuteEvent, the
            // current _service, if set, runs ScanAllEnabledWorkgroups.
            CurrentApplication.EventSystem.Subscribe<ScanAllEnabledWorkgroupsExecuteEvent>(
                obj =>
                    {
                        if (_service != null)
                        {
                            TorbebexLogger.GetLogger.Trace(
                                "Delegate: ScanAllEnabledWorkgroupsExecuteEvent Parameter {0}", 
                                TypeSerializer.Dump(obj));

                            _service.ScanAllEnabledWorkgroups();
                        }

                    });

            ScanAllEnabledWorkgroupsCommand = new ScanAllEnabledWorkgroupsCommand();

            TorbebexLogger.GetLogger.Debug("Method: InializeScanAllEnabledWorkgroupsCommand - Started");
        }

        private void InializeScanAllEnabledDomainsCommand()
        {
            TorbebexLogger.GetLogger.Debug("Method: InializeScanAllEnabledDomainsCommand - Started");

            // On each ScanAllEnabledDomainsExecuteEvent, the current _service, if set, runs
            // ScanAllEnabledDomains.
            CurrentApplication.EventSystem.Subscribe<ScanAllEnabledDomainsExecuteEvent>(
                obj =>
                    {
                        if (_service != null)
                        {
                            TorbebexLogger.GetLogger.Trace(
                                "Delegate: ScanAllEnabledDomainsExecuteEvent Parameter {0}", 
                                TypeSerializer.Dump(obj));

                            _service.ScanAllEnabledDomains();
                        }
                    });

            ScanAllEnabledDomainsCommand = new ScanAllEnabledDomainsCommand();

            TorbebexLogger.GetLogger.Debug("Method: InializeScanAllEnabledDomainsCommand - Finished");
        }

        #endregion

        #region Public-Properties

        /// <summary>
        /// Replaced wholesale on each reload; SetProperty raises PropertyChanged only when the new
        /// list reference differs from the stored one, since List&lt;T&gt; compares by reference.
        /// </summary>
        public List<ActiveDirectoryInformation> ActiveDirectoryDomainList
        {
            get
            {
                return _activeDirectoryDomainList;
            }

            set
            {
                SetProperty(ref _activeDirectoryDomainList, value);
            }
        }

        public List<ActiveDirectoryOuFilter> ActiveDirectoryOuFilterList
        {
            get
            {
                return _activeDirectoryOuFilterList;
            }

            set
            {
                SetProperty(ref _activeDirectoryOuFilterList, value);
            }
        }

        public List<Workgroup> WorkgroupList
        {
            get
            {
                return _workgroupList;
            }

            set
            {
                SetProperty(ref _workgroupList, value);
            }
        }

        public List<IpAddressRange> IpAddressRangeList
        {
            get
            {
                return _ipAddressRangeList;
            }

            set
            {
                SetProperty(ref _ipAddressRangeList, value);
            }
        }

        /// <summary>
        /// EnableActiveDirectoryCommand reads this value from the view model passed as its
        /// parameter and saves it.
        /// </summary>
        public bool IsActiveDirectoryScanningEnable
        {
            get
            {
                return _isActiveDirectoryScanningEnable;
            }

            set
            {
                SetProperty(ref _isActiveDirectoryScanningEnable, value);
            }
        }

        public bool IsWorkgroupScanningEnable
        {
            get
            {
                return _isWorkgroupScanningEnable;
            }

            set
            {
                SetProperty(ref _isWorkgroupScanningEnable, value);
            }
        }

        public bool IsIpAddressScanningEnable
        {
            get
            {
                return _isIpAddressScanningEnable;
            }

            set
            {
                SetProperty(ref _isIpAddressScanningEnable, value);
            }
        }

        #endregion

        #region Properties

        private IUnityContainer UnityContainer => CurrentApplication.UnityContainer;

        /// <summary>
        /// Resolves ILoggerFacade from the container on every read, and yields null when the
        /// container is null.
        /// </summary>
        private ILoggerFacade Logger => UnityContainer?.Resolve<ILoggerFacade>();

        #endregion

        #region Method - ActiveDirectoryScanning

        /// <summary>
        /// Sends the edited row straight to the service with no validation or reload; unlike the
        /// remove commands, it uses the current _service field.
        /// </summary>
        public void ActiveDirectoryDomainUpdateRowCommand(ActiveDirectoryInformation entity)
        {
            _service.ActiveDirectoryDomainUpdate(entity);
        }

        public void ActiveDirectoryDomainUpdateOuFilterRowCommand(ActiveDirectoryOuFilter entity)
        {
            _service.ActiveDirectoryDomainUpdateOuFilter(entity);
        }

        #endregion

        #region Method - WorkgroupScanning

        /// <summary>
        /// Passes the edited workgroup to the current service as is; no event is published, so the
        /// lists are not reloaded.
        /// </summary>
        public void WorkgroupUpdateRowCommand(Workgroup entity)
        {
            _service.WorkgroupUpdateRow(entity);
        }

        #endregion

        #region Public-Commands

        /// <summary>
        /// The domain and OU filter remove commands expect an IList of selected rows as their
        /// parameter; the three Enable commands expect this view model itself.
        /// </summary>
        public ICommand ActiveDirectoryDomainRemoveCommand { get; private set; }

        public ICommand IpAddressRangeRemoveCommand { get; private set; }

        public ICommand IpAddressRangeUpdateCommand { get; private set; }

        public ICommand IpAddressRangeAddCredentialCommand { get; private set; }

        public ICommand WorkgroupRemoveCommand { get; private set; }

        public ICommand ActiveDirectoryOuFilterRemoveCommand { get; private set; }

        public ICommand EnableActiveDirectoryCommand { get; private set; }

        public ICommand EnableIpAddressScanningCommand { get; private set; }

        public ICommand EnableWorkgroupScanningCommand { get; private set; }

        public ICommand ScanAllEnabledDomainsCommand { get; private set; }

        public ICommand ScanAllEnabledIpAddressesCommand { get; private set; }

        public ICommand ScanAllEnabledWorkgroupsCommand { get; private set; }

        public ICommand ActiveDirectoryDomainAddRowCommand { get; private set; }

        public ICommand IpAddressRangeAddRowCommand { get; private set; }

        public ICommand WorkgroupAddRowCommand { get; private set; }

        public ICommand ActiveDirectoryDomainOuFilterAddRowCommand { get; private set; }

        #endregion

        #region Methods

        private void OnActiveDirectoryDomainAddRowCommand()
        {
            TorbebexLogger.GetLogger.Debug("Method: OnActiveDirectoryDomainAddRowCommand - Started");

            // A row counts as incomplete if its DNS name or its NetBIOS name is null, empty or
            // whitespace.
            var emptyNameRows = ActiveDirectoryDomainList.Count(
                x => string.IsNullOrWhiteSpace(x.DnsName) || string.IsNullOrWhiteSpace(x.NetBiosName));

            // A new blank row is added only when no incomplete row exists, so repeated clicks give
            // at most one empty row; with one row whose NetBiosName is "  ", the count is 1 and
            // nothing is inserted.
            if (emptyNameRows.Equals(0))
            {
                // Inserting at index 0 puts the new row on top; List<T> raises no change
                // notification, so the default collection view must be refreshed for a bound grid
                // to show the row.
                ActiveDirectoryDomainList.Insert(0, new ActiveDirectoryInformation());
                CollectionViewSource.GetDefaultView(ActiveDirectoryDomainList).Refresh();
            }

            TorbebexLogger.GetLogger.Debug("Method: OnActiveDirectoryDomainAddRowCommand - Finished");
        }

        private void OnIpAddressRangeAddRowCommand()
        {
            TorbebexLogger.GetLogger.Debug("Method: OnIpAddressRangeAddRowCommand - Started");

            // A blank start IP, end IP or description marks a range incomplete; the contents of
            // the IP strings are not checked here.
            var incompleteRows = IpAddressRangeList.Count(x => string.IsNullOrWhiteSpace(x.StartIp)
                                                               || string.IsNullOrWhiteSpace(x.EndIp)
                                                               || string.IsNullOrWhiteSpace(x.Description));

            if (incompleteRows.Equals(0))
            {
                IpAddressRangeList.Insert(0, new IpAddressRange());
                CollectionViewSource.GetDefaultView(IpAddressRangeList).Refresh();
            }

            TorbebexLogger.GetLogger.Debug("Method: OnIpAddressRangeAddRowCommand - Finished");
        }

        private void OnWorkgroupAddRowCommand()
        {
            TorbebexLogger.GetLogger.Debug("Method: OnWorkgroupAddRowCommand - Started");

            // Only a blank Name marks a workgroup row incomplete, and one such row blocks further
            // inserts.
            var emptyNameRows = WorkgroupList.Count(x => string.IsNullOrWhiteSpace(x.Name));

            if (emptyNameRows.Equals(0))
            {
                WorkgroupList.Insert(0, new Workgroup());
                CollectionViewSource.GetDefaultView(WorkgroupList).Refresh();
            }

            TorbebexLogger.GetLogger.Debug("Method: OnWorkgroupAddRowCommand - Finished");
        }

        private void OnActiveDirectoryDomainOuFilterAddRowCommand()
        {
            TorbebexLogger.GetLogger.Debug("Method: OnActiveDirectoryDomainOuFilterAddRowCommand - Started");

            // For OU filters, only FilterName is checked; the new filter is inserted first and the
            // view refreshed, as with the other lists.
            var emptyNameRows = ActiveDirectoryOuFilterList.Count(x => string.IsNullOrWhiteSpace(x.FilterName));

            if (emptyNameRows.Equals(0))
            {
                ActiveDirectoryOuFilterList.Insert(0, new ActiveDirectoryOuFilter());
                CollectionViewSource.GetDefaultView(ActiveDirectoryOuFilterList).Refresh();
            }

            TorbebexLogger.GetLogger.Debug("Method: OnActiveDirectoryDomainOuFilterAddRowCommand - Finished");
        }

        #endregion

        #region Events-Handles

        /// <summary>
        /// The event argument is only logged, so the null passed by the constructor behaves the
        /// same as a published event.
        /// </summary>
        private void OnUpdateScanningMethodsEvent(UpdateScanningMethodsEvent obj)
        {
            TorbebexLogger.GetLogger.Debug("Method: OnUpdateScanningMethodsEvent - Started");

            TorbebexLogger.GetLogger.Trace("Method: OnUpdateScanningMethodsEvent - Parameter {0}", TypeSerializer.Dump(obj));

            // The service is resolved anew on each reload and stored in _service, so the event
            // handlers and row-update methods pick up this instance.
            _service = UnityContainer.Resolve<IOptionsScanMethodsService>();
            var scanningMethodsData = _service.GetScanningMethodData();

            // Lists and flags are taken from the returned data object; each assignment goes
            // through SetProperty so bound views are notified.
            ActiveDirectoryDomainList = scanningMethodsData.ActiveDirectoryDomainList;
            ActiveDirectoryOuFilterList = scanningMethodsData.ActiveDirectoryOuFilterList;
            WorkgroupList = scanningMethodsData.WorkgroupList;
            IpAddressRangeList = scanningMethodsData.IpAddressRangeList;

            IsActiveDirectoryScanningEnable = scanningMethodsData.IsActiveDirectoryScanningEnable;
            IsWorkgroupScanningEnable = scanningMethodsData.IsWorkgroupScanningEnable;
            IsIpAddressScanningEnable = scanningMethodsData.IsIpAddressScanningEnable;

            TorbebexLogger.GetLogger.Debug("Method: OnUpdateScanningMethodsEvent - Finished");
        }

        #endregion
    }
}
