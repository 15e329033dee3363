using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Threading;
using TORBEBEX.Core.BOL.Entities;
using TORBEBEX.Core.BOL.Managers;
using TORBEBEX.Core.DAL;
using TORBEBEX.Desktop.Common;
using TORBEBEX.Desktop.Common.CustomEvents;
using TORBEBEX.OptionsModule.Services;
using TORBEBEX.OptionsScanQueueModule.Services;
using TORBEBEX.OptionsScanQueueModule.ViewModel.Commands;
using TORBEBEX.Tests.Core;
using Xunit;

namespace TORBEBEX.Tests.Options
{
    /// <summary>
    /// The scan queue panel during an engine run over loopback addresses, with Debian's nmap.
    /// OptionsScanQueueViewModel can't be built here (its property logging dumps DiscoveringQueue,
    /// whose ShowRunningText is a WPF Visibility), so the test does what it does: it reads
    /// OptionsScanQueueService on each ScanProcessIPsEvent and clears through the service when
    /// ClearQueueCommand publishes ClearQueueExecuteEvent.
    /// </summary>
    [Collection("Core")]
    public class ScanQueueTests : IDisposable
    {
        private static readonly TimeSpan RunTimeout = TimeSpan.FromSeconds(60);

        private readonly EmptyStore _store = new EmptyStore();
        private readonly List<object> _events = new List<object>();
        private readonly ManualResetEventSlim _nmapDone = new ManualResetEventSlim();
        private readonly OptionsScanQueueService _service = new OptionsScanQueueService();
        private DiscoveringQueue _shown;
        private DiscoveringQueue _shownAtNmap;
        private string _scanned;
        private bool _isRecording = true;

        public ScanQueueTests()
        {
            CurrentApplication.EventSystem.Subscribe<ScanProcessIPsEvent>(e =>
            {
                if (_isRecording && !_nmapDone.IsSet) _shown = _service.GetDiscoveringQueue();
            });
            CurrentApplication.EventSystem.Subscribe<ScanDetailsNotificationEvent>(e =>
            {
                if (!_isRecording || e.NmapStatus != ExternalToolStatusType.Reported || _nmapDone.IsSet) return;
                // The scanned target stays in process until this is told.
                _scanned = e.Target;
                _shownAtNmap = _shown;
                _nmapDone.Set();
            });
            CurrentApplication.EventSystem.Subscribe<ClearQueueExecuteEvent>(Record);
            CurrentApplication.EventSystem.Subscribe<ScanProcessStateEvent>(Record);
        }

        public void Dispose()
        {
            _isRecording = false;
            CurrentApplication.NetworkExplorer.DiscoveryManager.SetNumberOfParallelTasks(8);
            CurrentApplication.NetworkExplorer.ScanManager.SetNumberOfParallelTasks(8);
            _store.Dispose();
        }

        [Fact]
        public void Queue_FollowsTheRun_UpToTenRowsEach_AndClearQueueStopsBothManagers()
        {
            // One task at a time each, as the options screen saves and sets it while no run goes on.
            var options = new OptionService().GetOptionItem();
            options.IpThreads = 1;
            options.ComputerThreads = 1;
            options.ApplicationPath = "/usr/bin/nmap";
            options.IsUseNMapApplicationWithoutInstaller = true;
            new OptionService().SaveOptionItem(options);
            var explorer = CurrentApplication.NetworkExplorer;
            explorer.DiscoveryManager.SetNumberOfParallelTasks(1);
            explorer.ScanManager.SetNumberOfParallelTasks(1);
            DataAccess.ScanningMethods.Create(new ScanningMethod { DiscoveryType = DiscoveryType.IpRange, Target = "127.0.0.1-127.0.0.250", Enabled = true, IsNoWindows = true });
            var command = new ClearQueueCommand();
            Assert.False(command.CanExecute(null));
            Assert.Null(_service.GetDiscoveringQueue().ScanStartDateTime);

            explorer.DiscoveryManager.DiscoverMethodsByType(DiscoveryType.IpRange);
            Assert.True(command.CanExecute(null));
            Assert.True(_nmapDone.Wait(RunTimeout));

            var shown = _shownAtNmap;
            Assert.Equal(Dns.GetHostName(), shown.ScanServerName);
            Assert.NotNull(shown.ScanStartDateTime);
            Assert.True(shown.TotalScan >= 1);
            Assert.True(shown.IpScanningInformaiton.RunningCount <= 1);
            Assert.InRange(shown.IpScanningInformaiton.QueueTaskData.Count, 0, 10);
            // Discovery hands on targets faster than nmap scans them.
            Assert.Equal(1, shown.WindowsScanningInformaiton.RunningCount);
            Assert.True(shown.WindowsScanningInformaiton.OnHoldCount > 10);
            Assert.Equal(10, shown.WindowsScanningInformaiton.QueueTaskData.Count);
            var first = shown.WindowsScanningInformaiton.QueueTaskData.First();
            Assert.Equal(_scanned, first.Target);
            Assert.Equal(QueueTaskState.Processing, first.State);
            Assert.Equal("127.0.0.1-127.0.0.250", Assert.Single(CurrentApplication.ScanJobParameters).Target);

            command.Execute(null);
            Assert.IsType<ClearQueueExecuteEvent>(Events().Last());
            // What the view model does on ClearQueueExecuteEvent.
            _service.ClearQueue();

            Assert.False(explorer.DiscoveryManager.IsRunning || explorer.ScanManager.IsRunning);
            Assert.True(explorer.ScanManager.ScanCounter < 250);
            var cleared = _service.GetDiscoveringQueue();
            Assert.Null(cleared.ScanStartDateTime);
            Assert.Empty(cleared.IpScanningInformaiton.QueueTaskData);
            Assert.Empty(cleared.WindowsScanningInformaiton.QueueTaskData);
            Assert.Equal(0, cleared.IpScanningInformaiton.DiscoveryQueueCount);
            // The run's end disabled the command again; the status bar's text was cleared last.
            Assert.False(command.CanExecute(null));
            var state = Assert.IsType<ScanProcessStateEvent>(Events().Last());
            Assert.False(state.IsRunning);
            Assert.Equal(" ", state.ProcessMessage);
        }

        private void Record(object e)
        {
            if (_isRecording) lock (_events) _events.Add(e);
        }

        private List<object> Events()
        {
            lock (_events) return _events.ToList();
        }
    }
}
