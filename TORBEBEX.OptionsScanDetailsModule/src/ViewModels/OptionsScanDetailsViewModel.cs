namespace TORBEBEX.OptionsScanDetailsModule.ViewModels
{
    using ApplicationLogger;
    using Core.BOL.Managers;
    using Desktop.Common;
    using Desktop.Common.CustomEvents;
    using LayoutRootModule.ViewModels;
    using Microsoft.Practices.Prism.Commands;
    using Microsoft.Practices.Prism.Mvvm;
    using Services;
    using ServiceStack.Text;
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Globalization;
    using System.Linq;
    using System.Windows.Data;
    using System.Windows.Input;

    /// <summary>
    /// This class provides property and methods for Scan Details Data grid
    /// </summary>
    public class OptionsScanDetailsViewModel : BindableBase
    {
        #region Fields
        private ObservableCollection<AssetInformationItem> _items;
        private OptionsScanDetailsService _service;
        private string _filterTypeName;
        private List<MappingEntitty> _assetFilterList;
        private int _ipAddressesInQueue;
        private int _totalScan;
        private int _totalForScanning;
        private bool _comboBoxFilterIsEnabled;
        private readonly object itemSyncObject = new object();
        private object _syncLock = new object();
        private readonly object synItemsObject = new object();
        private bool _isScanDetailsEnabled = true;
        #endregion

        #region Constructor
        /// <summary>
        /// Initializes a new instance of the <see cref="OptionsScanDetailsViewModel"/> class.
        /// </summary>
        public OptionsScanDetailsViewModel()
        {
            TorbebexLogger.GetLogger.Debug("Method: OptionsScanDetailsViewModel - Started");
            // Initialize instance
            Service = new OptionsScanDetailsService();
            // Initialize commands for data grid
            ExportToTxtFileCommand = new DelegateCommand(OnExportToTxtFileCommand);
            ClearAssetDataCommand = new DelegateCommand(OnClearAssetDataCommand);
            // Subscribe to events for data grid notification
            CurrentApplication.EventSystem.Subscribe<ScanDetailsNotificationEvent>(OnScanDetailsNotificationEvent);
            CurrentApplication.EventSystem.Subscribe<ScanDetailsCommandEvent>(OnScanDetailsCommandEvent);
            CurrentApplication.EventSystem.Subscribe<UpdateTotalScannedTargetsEvent>(OnUpdateTotalScannedTargetsEvent);
            CurrentApplication.EventSystem.Subscribe<UpdateTotalForScanningEvent>(OnUpdateTotalForScanningEvent);
            CurrentApplication.EventSystem.Subscribe<UpdateScanningInfoUiEvent>(OnUpdateScanningInfoUiEvent);
            CurrentApplication.EventSystem.Subscribe<UpdateScanningIssuesEvent>(OnUpdateScanningIssuesEvent);
            CurrentApplication.EventSystem.Subscribe<UpdateScanningIssueInformationEvent>(OnUpdateScanningIssueInformationEvent);
            CurrentApplication.EventSystem.Subscribe<ScanningErrorEvent>(OnScanningErrorEvent);
            ComboBoxFilterIsEnabled = false;
            // Initialize collection
            Items = new ObservableCollection<AssetInformationItem>();
            // To prevent exception set sync for item collection
            BindingOperations.EnableCollectionSynchronization(Items, _syncLock);
            // Initialize filter combo box
            InitializeFilter();
            TorbebexLogger.GetLogger.Debug("Method: OptionsScanDetailsViewModel - Finished");
        }
        #endregion

        #region Public Method
        /// <summary>
        /// This method provide support to update asset filter list for selected option
        /// </summary>
        /// <param name="id">An instance of long</param>
        public void UpdateAssetFilterList(long id)
        {
            // The updated filter result is copied into an array before Items is cleared. The
            // service therefore finishes its query before any row disappears from the grid.
            lock (_syncLock)
            {
                var updatedAssetFilterList = Service.UpdateAssetFilterList(id).ToArray();
                Items.Clear();
                foreach (var item in updatedAssetFilterList)
                {
                    Items.Add(item);
                }
            }
        }
        #endregion

        #region Command
        /// <summary>
        /// Gets the ExportToTxtFile command.
        /// </summary>
        /// <value>The ExportToTxtFile command.</value>
        public ICommand ExportToTxtFileCommand { get; private set; }
        /// <summary>
        /// Gets or sets the clear asset data command.
        /// </summary>
        /// <value>The clear asset data command.</value>
        public ICommand ClearAssetDataCommand { get; private set; }
        /// <summary>
        /// This method provide support for <see cref="ClearAssetDataCommand"/> delegate command event
        /// </summary>
        private void OnClearAssetDataCommand()
        {
            // Every reader and writer of the rows takes the lock the grid synchronizes on.
            lock (_syncLock)
            {
                Items.Clear();
            }
        }
        /// <summary>
        /// This method provide support for <see cref="ExportToTxtFileCommand"/> delegate command event
        /// </summary>
        private void OnExportToTxtFileCommand()
        {
            Service.ExportToXmlFile(Items);
        }
        #endregion

        #region Properties
        /// <summary>
        /// Gets/sets the items that will be shown on Options Scan Details UI
        /// </summary>
        public ObservableCollection<AssetInformationItem> Items
        {
            get
            {
                if (_items == null)
                {
                    _items = new ObservableCollection<AssetInformationItem>();
                }
                return _items;
            }
            set { SetProperty(ref _items, value); }
        }
        /// <summary>
        /// Gets or sets the service.
        /// </summary>
        /// <value>The service.</value>
        public OptionsScanDetailsService Service
        {
            get
            {
                return _service;
            }
            set
            {
                SetProperty(ref _service, value);
            }
        }
        /// <summary>
        /// Gets the name of the asset filter type.
        /// </summary>
        /// <value>The name of the asset filter type.</value>
        public string FilterTypeName
        {
            get
            {
                TorbebexLogger.GetLogger.Debug("Property GET: FilterTypeName - Started");
                return _filterTypeName;
            }
            set
            {
                TorbebexLogger.GetLogger.Debug("Property SET: FilterTypeName - Started");
                SetProperty(ref _filterTypeName, value);
            }
        }
        /// <summary>
        /// Gets the list of the type mapping entity.
        /// </summary>
        /// <value>The list of the type mapping entity.</value>
        public List<MappingEntitty> AssetFilterList
        {
            get { return _assetFilterList; }
            set
            {
                SetProperty(ref _assetFilterList, value);
            }
        }
        /// <summary>
        /// Gets the number of IP address that is in queue.
        /// </summary>
        /// <value>The number of IP address in queue.</value>
        public int IpAddressesInQueue
        {
            get { return _ipAddressesInQueue; }
            set
            {
                SetProperty(ref _ipAddressesInQueue, value);
            }
        }
        /// <summary>
        /// Gets or sets the total scan.
        /// </summary>
        /// <value>The total scan.</value>
        public int TotalScan
        {
            get { return _totalScan; }
            set
            {
                SetProperty(ref _totalScan, value);
                // The queue count is the number of items being scanned minus those already
                // scanned, and it never goes below zero. With 10 scanning and 7 scanned the queue
                // shows 3; with 10 scanning and 12 scanned it shows 0.
                if ((CurrentApplication.CountScanningItems - value) > 0)
                {
                    IpAddressesInQueue = CurrentApplication.CountScanningItems - value;
                }
                else
                {
                    IpAddressesInQueue = 0;
                }
            }
        }
        /// <summary>
        /// Gets or sets the combo box filter is enabled.
        /// </summary>
        /// <value>The combo box filter is enabled.</value>
        public bool ComboBoxFilterIsEnabled
        {
            get
            {
                return _comboBoxFilterIsEnabled;
            }
            set
            {
                SetProperty(ref _comboBoxFilterIsEnabled, value);
            }
        }
        #endregion

        #region Private methods
        /// <summary>
        /// This method provide support to <see cref="UpdateScanningInfoUiEvent"/> event
        /// </summary>
        /// <param name="obj">An instance of <see cref="UpdateScanningInfoUiEvent"/></param>
        private void OnUpdateScanningInfoUiEvent(UpdateScanningInfoUiEvent obj)
        {
            ComboBoxFilterIsEnabled = obj.IsEnabled;
            
            // Items are saved before their WMI statuses are rewritten, so the saved data keeps the
            // statuses from the scan itself.
            lock (_syncLock)
            {
                if (obj.IsEnabled)
                {
                    Service.SaveAssetScanInfoData(Items);
                    UpdateScanningInformationItemsOnScannFinished();
                }
                else
                {
                    // When scanning is switched off, the filter returns to its default entry and the
                    // grid is emptied.
                    InitializeFilter();
                    Items.Clear();
                }
            }
        }
        /// <summary>
        /// This method provide support to update information when scanning is finished
        /// </summary>
        private void UpdateScanningInformationItemsOnScannFinished()
        {
            foreach (var item in Items)
            {
                // The no-permission marker on its own does not count as a reported issue.
                if (!string.IsNullOrEmpty(item.CriticalIssuesShortText) && item.CriticalIssuesShortText != "There are no user permissions.")
                {
                    item.WmiStatus = ExternalToolStatusType.Reported;
                }

                // A WMI message that carries the upper-case "NO DATA" marks WMI as not run. This
                // check runs second and overrides Reported.
                if (item.WmiMessage.Contains("no data".ToUpper()))
                {
                    item.WmiStatus = ExternalToolStatusType.NotExecute;
                }
            }
        }
        /// <summary>
        /// This method provide support to <see cref="UpdateTotalForScanningEvent"/> event
        /// </summary>
        /// <param name="obj">An instance of <see cref="UpdateTotalForScanningEvent"/></param>
        private void OnUpdateTotalForScanningEvent(UpdateTotalForScanningEvent obj)
        {
            // Setting TotalScan to 0 also recomputes IpAddressesInQueue through its setter.
            IpAddressesInQueue = 0;
            TotalScan = 0;
        }
        /// <summary>
        /// This method provide support to <see cref="UpdateTotalScannedTargetsEvent"/> event
        /// </summary>
        /// <param name="obj">An instance of <see cref="UpdateTotalScannedTargetsEvent"/></param>
        private void OnUpdateTotalScannedTargetsEvent(UpdateTotalScannedTargetsEvent obj)
        {
            TotalScan = obj.Count;
        }
        /// <summary>
        /// This method initializes Asset filter combo box
        /// </summary>
        private void InitializeFilter()
        {
            AssetFilterList = Service.FillAssetFilterList();
            // The first entry flagged as selected supplies the name. If none is flagged,
            // FilterTypeName keeps its previous value.
            var filterEntity = AssetFilterList.FirstOrDefault(x => x.IsSelected);
            if (filterEntity != null)
            {
                FilterTypeName = filterEntity.Name;
            }
        }
        /// <summary>
        /// This method provide support to <see cref="UpdateScanningIssueInformationEvent"/> event
        /// </summary>
        /// <param name="obj">An instance of <see cref="UpdateScanningIssueInformationEvent"/></param>
        private void OnUpdateScanningIssueInformationEvent(UpdateScanningIssueInformationEvent obj)
        {
            TorbebexLogger.GetLogger.Debug("Method: OnUpdateScanningIssueInformationEvent - Started");
            lock (_syncLock)
            {
                if (obj.Data != null)
                {
                    foreach (ScanningIssues scanningIssues in obj.Data)
                    {
                        // Issues whose IP address has no row in the grid are ignored. Each matching
                        // issue adds two lines and adds its score to the running total.
                        var item = _items.FirstOrDefault(a => a.IpAddress == scanningIssues.IpAddress);
                        if (item != null)
                        {
                            item.CriticalIssues.Add($"Description: {scanningIssues.Description}");
                            item.CriticalIssues.Add($"Recommendation: {scanningIssues.Recommendation}");
                            item.IssueScore += scanningIssues.Score;
                            // The text fields are rebuilt from the whole list after every change. The
                            // list now holds at least two entries, so the short text gets its trailing
                            // ellipsis.
                            item.CriticalIssuesFullText = SetFullCirticalIssueText(item.CriticalIssues);
                            item.CriticalIssuesShortText = SetShortCirticalIssueText(item.CriticalIssues);
                        }
                    }
                }
            }
            TorbebexLogger.GetLogger.Debug("Method: OnUpdateScanningIssueInformationEvent - Finished");
        }
        /// <summary>
        /// This method provide support to <see cref="UpdateScanningIssuesEvent"/>
        /// </summary>
        /// <param name="obj">An instance of <see cref="UpdateScanningIssuesEvent"/></param>
        private void OnUpdateScanningIssuesEvent(UpdateScanningIssuesEvent obj)
        {
            TorbebexLogger.GetLogger.Debug("Method: OnUpdateScanningIssuesEvent - Started");
            lock (_syncLock)
            {
                if (obj.DiscoveryTarget != null)
                {
                    var item = _items.FirstOrDefault(a => a.IpAddress == obj.DiscoveryTarget.IpAddress);
                    // The no-permission marker is added at most once per row, and a WMI status that
                    // was already set is kept.
                    if (item != null && !item.CriticalIssues.Contains("There are no user permissions."))
                    {
                        if (item.WmiStatus == ExternalToolStatusType.NotSet)
                        {
                            item.WmiStatus = ExternalToolStatusType.NotExecute;
                        }

                        item.CriticalIssues.Add("There are no user permissions.");
                        item.CriticalIssuesFullText = SetFullCirticalIssueText(item.CriticalIssues);
                        item.CriticalIssuesShortText = SetShortCirticalIssueText(item.CriticalIssues);
                    }
                }
            }
            TorbebexLogger.GetLogger.Debug("Method: OnUpdateScanningIssuesEvent - Finished");
        }
        /// <summary>
        /// This method provide support to <see cref="ScanDetailsNotificationEvent"/> event
        /// </summary>
        /// <param name="entity">An instance of <see cref="ScanDetailsNotificationEvent"/></param>
        private void OnScanDetailsNotificationEvent(ScanDetailsNotificationEvent entity)
        {
            TorbebexLogger.GetLogger.Debug("Method: OnScanDetailsNotificationEvent - Started");
            TorbebexLogger.GetLogger.Trace("Method: OnScanDetailsNotificationEvent - Parameter {0}", entity.Dump());
            if (entity.Target != null)
            {
                lock (_syncLock)
                {
                    // Rows are matched by IP address. An unknown non-empty target adds a new row,
                    // and an empty target is dropped.
                    var item = Items.FirstOrDefault(a => a.IpAddress == entity.Target);
                    if (item != null)
                    {
                        // The Nmap section is updated first because the WMI update reads the
                        // NmapStatus that it may have just changed.
                        UpdateNmapSection(entity, item);
                        UpdateWmiSection(entity, item);
                    }
                    else
                    {
                        if (!string.IsNullOrEmpty(entity.Target))
                        {
                            _items.Add(new AssetInformationItem
                            {
                                IpAddress = entity.Target,
                                DiscoveryStatus = entity.NmapStatus == ExternalToolStatusType.NotSet && string.IsNullOrEmpty(entity.DiscoveryStatusMessage) ? $"{DateTime.Now.ToString("HH:mm:ss.fff", CultureInfo.InvariantCulture)} Discovering started" : entity.DiscoveryStatusMessage,
                                NmapStatus = entity.NmapStatus,
                                NmapMessage = entity.NmapMessage ?? string.Empty,
                                WmiStatus = entity.WmiStatus,
                                WmiMessage = entity.WmiMessage ?? string.Empty,
                                CriticalIssues = new List<string>(),
                                CriticalIssuesShortText = string.Empty,
                                CriticalIssuesFullText = string.Empty
                            });
                        }
                    }
                }
            }
            TorbebexLogger.GetLogger.Debug("Method: OnScanDetailsNotificationEvent - Finished");
        }
        /// <summary>
        /// Sets the full critical issue text.
        /// </summary>
        /// <param name="list">The list.</param>
        /// <returns>System.String.</returns>
        private string SetFullCirticalIssueText(List<string> list)
        {
            string result = string.Empty;
            // Entries are joined with "\n" and get no trailing newline, so ["a","b"] becomes
            // "a\nb".
            for (int i = 0; i < list.Count; i++)
            {
                if (i.Equals(list.Count - 1))
                {
                    result += list[i];
                }
                else
                {
                    result += string.Format("{0}\n", list[i]);
                }
            }
            return result;
        }
        /// <summary>
        /// Sets the short circtical issue text.
        /// </summary>
        /// <param name="criticalIssues">The critical issues.</param>
        /// <returns>System.String.</returns>
        private string SetShortCirticalIssueText(List<string> criticalIssues)
        {
            // With more than one entry, the first is cut to 50 characters and followed by "\n . .
            // .". A single entry is returned unchanged, and an empty list throws
            // ArgumentOutOfRangeException.
            if (criticalIssues.Count > 1)
            {
                if (criticalIssues[0].Length > 50)
                {
                    return string.Format("{0}\n . . .", criticalIssues[0].Substring(0, 50));
                }
                return string.Format("{0}\n . . .", criticalIssues[0]);
            }
            return criticalIssues[0];
        }
        /// <summary>
        /// This method update item for WMI section based on scanning status
        /// </summary>
        /// <param name="entity">Instance of a <see cref="ScanDetailsNotificationEvent"/></param>
        /// <param name="item">Instance of a <see cref="AssetInformationItem"/></param>
        private static void UpdateWmiSection(ScanDetailsNotificationEvent entity, AssetInformationItem item)
        {
            // This status is only a starting value; every branch below may replace it.
            item.WmiStatus = entity.WmiStatus;
            // When Nmap did not run and the event brings no WMI status, the WMI message is left
            // untouched.
            if (item.NmapStatus == ExternalToolStatusType.NotExecute && entity.WmiStatus == ExternalToolStatusType.NotSet)
            {
                item.WmiStatus = ExternalToolStatusType.NotExecute;
            }
            else
            {
                if (item.WmiMessage == null)
                {
                    item.WmiMessage = string.Empty;
                }
                if (!string.IsNullOrEmpty(entity.WmiMessage))
                {
                    // Once "Scanning finished" appears in the message, later WMI messages are no
                    // longer appended.
                    if (!item.WmiMessage.Contains("Scanning finished"))
                    {
                        item.WmiMessage += entity.WmiMessage;
                    }
                }

                // "Scanning finished" takes precedence over the upper-case "NO DATA" check.
                if (item.WmiMessage.Contains("Scanning finished"))
                {
                    item.WmiStatus = ExternalToolStatusType.Reported;
                }
                else if (item.WmiMessage.Contains("No data".ToUpper()))
                {
                    item.WmiStatus = ExternalToolStatusType.NotExecute;
                }
                else
                {
                    item.WmiStatus = ExternalToolStatusType.NotSet;
                }
            }
        }
        /// <summary>
        /// This method update item for Nmap section based on scanning status
        /// </summary>
        /// <param name="entity">Instance of a <see cref="ScanDetailsNotificationEvent"/></param>
        /// <param name="item">Instance of a <see cref="AssetInformationItem"/></param>
        private static void UpdateNmapSection(ScanDetailsNotificationEvent entity, AssetInformationItem item)
        {
            // NotExecute is final for the Nmap section, and later Nmap messages for this row are
            // ignored.
            if (item.NmapStatus.Equals(ExternalToolStatusType.NotExecute))
            {
                return;
            }

            if (!string.IsNullOrEmpty(entity.NmapMessage))
            {
                item.NmapMessage += entity.NmapMessage;
            }
            else
            {
                if (entity.DiscoveryStatusMessage != null)
                {
                    // A discovery message containing "Scanning started" goes to the discovery
                    // column. Any other discovery message is added to the Nmap text.
                    if (entity.DiscoveryStatusMessage.Contains("Scanning started"))
                    {
                        item.DiscoveryStatus += entity.DiscoveryStatusMessage;
                    }
                    else
                    {
                        item.NmapMessage += entity.DiscoveryStatusMessage;
                    }
                }
            }

            // Any Nmap text without "- OK" marks both tools as NotExecute, which then stops
            // further Nmap updates for the row.
            if (item.NmapMessage.Contains("- OK"))
            {
                item.NmapStatus = ExternalToolStatusType.Reported;
            }
            else
            {
                item.NmapStatus = ExternalToolStatusType.NotExecute;
                item.WmiStatus = ExternalToolStatusType.NotExecute;
            }
        }
        /// <summary>
        /// This method provide support to <see cref="ScanDetailsCommandEvent"/> event
        /// </summary>
        /// <param name="obj">An instance of <see cref="ScanDetailsCommandEvent"/></param>
        private void OnScanDetailsCommandEvent(ScanDetailsCommandEvent obj)
        {
            TorbebexLogger.GetLogger.Debug("Method: OnScanDetailsCommandEvent - Started");
            TorbebexLogger.GetLogger.Trace("Method: OnScanDetailsCommandEvent - Parameter {0}", obj.Dump());
            // The flag is only stored here and does not change the grid.
            _isScanDetailsEnabled = obj.CanExecute;
            TorbebexLogger.GetLogger.Debug("Method: OnScanDetailsCommandEvent - Finished");
        }
        /// <summary>
        /// This method provide support to <see cref="ScanningErrorEvent"/> event
        /// </summary>
        /// <param name="obj">Instance of <see cref="ScanningErrorEvent"/></param>
        private void OnScanningErrorEvent(ScanningErrorEvent obj)
        {
            TorbebexLogger.GetLogger.Debug("Method: OnScanningErrorEvent - Started");
            lock (_syncLock)
            {
                var item = _items.FirstOrDefault(a => a.IpAddress == obj.Target);
                if (item != null)
                {
                    // The error text is added on a new line below the existing discovery status. The
                    // row's Nmap section then stops accepting updates.
                    item.DiscoveryStatus += "\n" + obj.Message;
                    item.NmapStatus = ExternalToolStatusType.NotExecute;
                }
            }
            TorbebexLogger.GetLogger.Debug("Method: OnScanningErrorEvent - Finished");
        }
        #endregion
    }
}
