using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Runtime.Serialization;
using System.Threading;
using TORBEBEX.Core.BOL.Entities;
using TORBEBEX.Core.DAL;
using TORBEBEX.Desktop.Common;
using TORBEBEX.Desktop.Common.CustomEvents;
using TORBEBEX.MenuModule.ViewModels.Commands;
using TORBEBEX.OptionsScanDetailsModule.Services;
using TORBEBEX.OptionsScanDetailsModule.ViewModels;
using TORBEBEX.OptionsScanningMethodsModule.Services;
using TORBEBEX.Tests.Core;
using Xunit;

namespace TORBEBEX.Tests.ScanDetails
{
    /// <summary>
    /// The scan details screen (008) over a run on loopback addresses, with Debian's nmap, that the
    /// scanning methods screen (009) starts.
    /// OptionsScanDetailsViewModel's constructor can't run here (BindingOperations is WPF), so the
    /// test builds the view model as the constructor does without that line and subscribes its own
    /// handlers, while the test runs, to the events the constructor subscribes them to.
    /// </summary>
    [Collection("Core")]
    public class ScanDetailsTests : IDisposable
    {
        private static readonly string[] Loopback = { "127.0.0.1", "127.0.0.2", "127.0.0.3" };

        private readonly EmptyStore _store = new EmptyStore();
        private readonly ManualResetEventSlim _ended = new ManualResetEventSlim();
        private readonly List<object> _published = new List<object>();
        /// <summary>
        /// These subscriptions outlive the test, so the flag stops them once Dispose runs.
        /// </summary>
        private bool _isActive = true;

        public ScanDetailsTests()
        {
            CurrentApplication.EventSystem.Subscribe<ScanProcessStateEvent>(e =>
            {
                if (!_isActive) return;
                lock (_published) _published.Add(e);
                // The first not-running state ends the wait.
                if (!e.IsRunning) _ended.Set();
            });
            CurrentApplication.EventSystem.Subscribe<SelectScanQueueItemEvent>(e =>
            {
                if (_isActive) lock (_published) _published.Add(e);
            });
        }

        public void Dispose()
        {
            _isActive = false;
            _store.Dispose();
        }

        [Fact]
        public void ScanAllEnabledIpRanges_RowsFollowTheRun_AreStoredUnderItsScanId_AndTheFilterReadsThemBack_ReadyForIssues()
        {
            DataAccess.ApplicationOptions.Update(new ApplicationOption { ApplicationPath = "/usr/bin/nmap", IsUseNMapApplicationWithoutInstaller = true });
            var methods = new OptionsScanMethodsService();
            methods.IpAddressUpdateRow(new IpAddressRange { StartIp = "127.0.0.1", EndIp = "127.0.0.3", IsPingEnable = true, IsWindowsEnable = true, IsEnabled = true });
            // IsEnabled is left false, so scan-all skips this range.
            methods.IpAddressUpdateRow(new IpAddressRange { StartIp = "127.0.0.4", EndIp = "127.0.0.4" });
            var viewModel = ViewModel();
            // A stale row. The assertions over Items only hold if the run's start cleared the
            // grid.
            viewModel.Items.Add(new AssetInformationItem { IpAddress = "left from the last run" });
            // What ScanningMethodsViewModel does when its scan-all button's command tells it to.
            CurrentApplication.EventSystem.Subscribe<ScanAllEnabledIpAddressExecuteEvent>(e =>
            {
                if (_isActive) methods.ScanAllEnabledIpAddresses();
            });
            var scanAll = new ScanAllEnabledIpAddressesCommand();
            // An open port gives 127.0.0.3 an issue, which marks its WMI Reported unless WMI gave no data.
            var listener = new TcpListener(IPAddress.Parse("127.0.0.3"), 8888);
            // Stopped only after the run ends, so the port stays open for the whole scan.
            listener.Start();

            scanAll.Execute(null);
            // The command is disabled while the run goes on and enabled again once it has ended.
            Assert.False(scanAll.CanExecute(null));
            Assert.True(_ended.Wait(TimeSpan.FromSeconds(60)));
            listener.Stop();
            Assert.True(scanAll.CanExecute(null));
            lock (_published)
            {
                // The running state is published first, then the queue item selection.
                Assert.True(_published[0] is ScanProcessStateEvent started && started.IsRunning);
                Assert.IsType<SelectScanQueueItemEvent>(_published[1]);
            }

            // The run's rows are stored under this Id and read back by it.
            var scanId = CurrentApplication.NetworkExplorer.ScanId;
            Assert.True(viewModel.ComboBoxFilterIsEnabled);
            Assert.Equal(3, viewModel.TotalScan);
            Assert.Equal(0, viewModel.IpAddressesInQueue);
            var stored = DataAccess.AssetScanInfos.ReadByScanId(scanId).OrderBy(a => a.IpAddress).ToList();
            Assert.Equal(Loopback, stored.Select(a => a.IpAddress));
            Assert.All(stored, a => Assert.Contains("Discovering started", a.DiscoveryStatus));
            Assert.All(stored, a => Assert.EndsWith("- OK", a.NmapMessage));
            Assert.All(stored, a => Assert.Equal(ExternalToolStatusType.Reported, a.NmapResult));
            // WMI can't run here: its part of the row tells so, and nmap's part stands.
            Assert.All(stored, a => Assert.Equal(ExternalToolStatusType.NotExecute, a.WmiResult));
            Assert.All(stored, a => Assert.Contains("WMI failed", a.WmiMessage));
            Assert.All(viewModel.Items, i => Assert.Equal(ExternalToolStatusType.Reported, i.NmapStatus));
            Assert.All(viewModel.Items, i => Assert.Equal(ExternalToolStatusType.NotExecute, i.WmiStatus));

            // "All IPs" reads the run's rows back; a later issue finds an issue list on them.
            viewModel.UpdateAssetFilterList(2);
            Assert.Equal(Loopback, viewModel.Items.Select(i => i.IpAddress).OrderBy(ip => ip));
            CurrentApplication.EventSystem.Publish(new UpdateScanningIssuesEvent { DiscoveryTarget = new DiscoveryTarget { IpAddress = "127.0.0.2" } });
            CurrentApplication.EventSystem.Publish(new UpdateScanningIssueInformationEvent
            {
                Data = new[] { new ScanningIssues { IpAddress = "127.0.0.2", Description = "SMBv1 enabled", Recommendation = "Disable it", Score = 5 } }
            });
            // The issue information lands on the row whose IpAddress matches.
            var row = viewModel.Items.Single(i => i.IpAddress == "127.0.0.2");
            // The parts of the issue text are joined with a newline.
            Assert.Equal("There are no user permissions.\nDescription: SMBv1 enabled\nRecommendation: Disable it", row.CriticalIssuesFullText);
            Assert.Equal(5, row.IssueScore);
        }

        [Fact]
        public void Filter_SplitsTheStoredRowsOnNoData_AndKeepsTheirIssues()
        {
            var service = new OptionsScanDetailsService();
            // Before any run there is no Scan: the rows are stored under one made for them.
            CurrentApplication.NetworkExplorer.ScanId = 0;
            service.SaveAssetScanInfoData(new[]
            {
                new AssetInformationItem { IpAddress = "127.0.0.1", NmapMessage = "Nmap: open 22/tcp ssh - OK", CriticalIssuesFullText = "Description: a\nRecommendation: b", IssueScore = 3 },
                new AssetInformationItem { IpAddress = "127.0.0.2", NmapMessage = "No answer to ping - NO DATA" }
            });

            Assert.NotEqual(0, CurrentApplication.NetworkExplorer.ScanId);
            Assert.Equal(new[] { "127.0.0.1", "127.0.0.2" }, service.UpdateAssetFilterList(1).Select(i => i.IpAddress));
            // Rows whose nmap message ends in "- NO DATA" fall under filter 4. The others fall
            // under 3.
            var withAsset = Assert.Single(service.UpdateAssetFilterList(3));
            Assert.Equal("127.0.0.1", withAsset.IpAddress);
            // CriticalIssues is the stored full text split at the newline.
            Assert.Equal(new[] { "Description: a", "Recommendation: b" }, withAsset.CriticalIssues);
            Assert.Equal(3, withAsset.IssueScore);
            Assert.Equal("127.0.0.2", Assert.Single(service.UpdateAssetFilterList(4)).IpAddress);
            Assert.Equal(new[] { "-- Select --", "All IPs", "IPs with Asset", "IPs without Asset" }, service.FillAssetFilterList().Select(f => f.Name));
        }

        [Fact]
        public void RowsAddedByTheScan_WhileTheUserClearsTheGrid_TakeTurns()
        {
            // What the Clear button's command runs.
            var clear = (Action)Delegate.CreateDelegate(typeof(Action), ViewModel(), "OnClearAssetDataCommand");
            Exception failure = null;
            // An exception on a bare thread would end the test process instead of failing the
            // test, so it is caught and asserted after.
            var scan = new Thread(() =>
            {
                try
                {
                    // 5000 notifications over 100 distinct targets, published from another thread
                    // while the grid is being cleared.
                    for (var i = 0; i < 5000; i++)
                        CurrentApplication.EventSystem.Publish(new ScanDetailsNotificationEvent { Target = "10.0.0." + i % 100 });
                }
                catch (Exception e)
                {
                    failure = e;
                }
            });
            scan.Start();
            while (scan.IsAlive) clear();
            Assert.Null(failure);
        }

        private OptionsScanDetailsViewModel ViewModel()
        {
            // No constructor and no field initializers run. _syncLock would stay null, so it is
            // given an object here.
            var viewModel = (OptionsScanDetailsViewModel)FormatterServices.GetUninitializedObject(typeof(OptionsScanDetailsViewModel));
            typeof(OptionsScanDetailsViewModel).GetField("_syncLock", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(viewModel, new object());
            viewModel.Service = new OptionsScanDetailsService();
            Forward<ScanDetailsNotificationEvent>(viewModel, "OnScanDetailsNotificationEvent");
            Forward<UpdateTotalScannedTargetsEvent>(viewModel, "OnUpdateTotalScannedTargetsEvent");
            Forward<UpdateTotalForScanningEvent>(viewModel, "OnUpdateTotalForScanningEvent");
            Forward<UpdateScanningInfoUiEvent>(viewModel, "OnUpdateScanningInfoUiEvent");
            Forward<UpdateScanningIssuesEvent>(viewModel, "OnUpdateScanningIssuesEvent");
            Forward<UpdateScanningIssueInformationEvent>(viewModel, "OnUpdateScanningIssueInformationEvent");
            Forward<ScanningErrorEvent>(viewModel, "OnScanningErrorEvent");
            return viewModel;
        }

        private void Forward<T>(OptionsScanDetailsViewModel viewModel, string handler)
        {
            var call = (Action<T>)Delegate.CreateDelegate(typeof(Action<T>), viewModel, handler);
            // The handler is wrapped so it goes quiet after Dispose, since the subscription itself
            // stays.
            CurrentApplication.EventSystem.Subscribe<T>(e =>
            {
                if (_isActive) call(e);
            });
        }
    }
}
