using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using TORBEBEX.Core.BOL.Entities;
using TORBEBEX.Core.BOL.Managers;
using TORBEBEX.Core.DAL;
using TORBEBEX.Desktop.Common;
using TORBEBEX.Desktop.Common.CustomEvents;
using Xunit;

namespace TORBEBEX.Tests.Core
{
    /// <summary>
    /// Runs of the scanning engine over loopback addresses, started as the scanning-methods
    /// screen starts them, with Debian's nmap.
    /// </summary>
    [Collection("Core")]
    public class NetworkExplorerTests : IDisposable
    {
        /// <summary>
        /// These are the range's three targets, listed in sorted order for comparisons.
        /// </summary>
        private static readonly string[] Loopback = { "127.0.0.1", "127.0.0.2", "127.0.0.3" };
        /// <summary>
        /// This is the longest wait for a run to end before the test fails.
        /// </summary>
        private static readonly TimeSpan RunTimeout = TimeSpan.FromSeconds(60);

        private readonly EmptyStore _store = new EmptyStore();
        private readonly List<object> _events = new List<object>();
        /// <summary>
        /// _ended is set by the ScanProcessStateEvent that says the run stopped. _nmapDone is set
        /// by the first reported nmap result.
        /// </summary>
        private readonly ManualResetEventSlim _ended = new ManualResetEventSlim();
        private readonly ManualResetEventSlim _nmapDone = new ManualResetEventSlim();
        /// <summary>
        /// The subscribers stay on the shared EventSystem after the test. This flag makes them
        /// ignore later tests' events.
        /// </summary>
        private bool _isRecording = true;

        public NetworkExplorerTests()
        {
            // Subscribing before any run starts catches the first events.
            Record<DataProcessingEvent>();
            Record<UpdateScanningInfoUiEvent>();
            Record<UpdateTotalForScanningEvent>();
            Record<UpdateTotalScannedTargetsEvent>();
            Record<ScanDetailsNotificationEvent>();
            Record<ScanningErrorEvent>();
            Record<UpdateScanningIssuesEvent>();
            Record<UpdateScanningIssueInformationEvent>();
            Record<ScanProcessStateEvent>();
        }

        public void Dispose()
        {
            _isRecording = false;
            // The wizard is cleared so DiscoverLast in another test doesn't find this one.
            CurrentApplication.Wizard = null;
            _store.Dispose();
        }

        [Fact]
        public void IpRangeRun_GivesNmapResultsForEachTarget_CountsThem_AndEndsWithTheEventsInOrder()
        {
            StoreOptions("/usr/bin/nmap");
            StoreMethod(DiscoveryType.IpRange, "127.0.0.1-127.0.0.3", false);
            // Neither is of the type asked for with Enabled set.
            StoreMethod(DiscoveryType.IpRange, "127.0.0.9", false, false);
            StoreMethod(DiscoveryType.WorkGroup, "WORKGROUP", false);
            var explorer = CurrentApplication.NetworkExplorer;
            // One of nmap's 100 most common ports, open on one target only.
            var listener = new TcpListener(IPAddress.Parse("127.0.0.2"), 8888);
            // The listener is stopped only after the run has ended.
            listener.Start();

            // This returns without waiting for the run, as the next asserts show.
            explorer.DiscoveryManager.DiscoverMethodsByType(DiscoveryType.IpRange);

            Assert.True(explorer.DiscoveryManager.IsRunning && explorer.ScanManager.IsRunning);
            Assert.NotNull(explorer.DiscoveryManager.StartDate);
            Assert.True(explorer.ScanId > 0);
            Assert.True(_ended.Wait(RunTimeout));
            listener.Stop();
            var events = Events();

            Assert.True(events[0] is DataProcessingEvent start && start.IsRunning);
            Assert.True(events[1] is UpdateScanningInfoUiEvent clear && !clear.IsEnabled);
            Assert.IsType<UpdateTotalForScanningEvent>(events[2]);
            // The last three events end the run, and the last of them sets _ended.
            var end = events.Skip(events.Count - 3).ToList();
            Assert.True(end[0] is UpdateScanningInfoUiEvent save && save.IsEnabled);
            Assert.True(end[1] is DataProcessingEvent stop && !stop.IsRunning);
            Assert.True(end[2] is ScanProcessStateEvent state && !state.IsRunning);

            var notifications = events.OfType<ScanDetailsNotificationEvent>().ToList();
            Assert.Equal(Loopback, notifications.Select(n => n.Target).Distinct().OrderBy(t => t));
            foreach (var target in Loopback)
            {
                var rows = notifications.Where(n => n.Target == target).ToList();
                // A target's first row is the start of its discovery.
                Assert.Contains("Discovering started", rows[0].DiscoveryStatusMessage);
                var nmap = Assert.Single(rows, n => n.NmapMessage != null);
                Assert.EndsWith("- OK", nmap.NmapMessage);
                Assert.Equal(target == "127.0.0.2", nmap.NmapMessage.Contains("open 8888/tcp"));
                Assert.Equal(ExternalToolStatusType.Reported, nmap.NmapStatus);
                // WMI can't run here: only its own part of the row tells so.
                var wmi = Assert.Single(rows, n => n.WmiMessage != null);
                Assert.Contains("WMI failed", wmi.WmiMessage);
                Assert.EndsWith("NO DATA", wmi.WmiMessage);
                Assert.Equal(ExternalToolStatusType.NotExecute, wmi.WmiStatus);
            }
            // The open port gives exactly one issue, attributed to its address.
            var issue = Assert.Single(events.OfType<UpdateScanningIssueInformationEvent>().SelectMany(e => e.Data), i => i.Description.Contains("8888/tcp"));
            Assert.Equal("127.0.0.2", issue.IpAddress);
            Assert.Empty(events.OfType<ScanningErrorEvent>());
            // The count of scanned targets goes up by one per target.
            Assert.Equal(new[] { 1, 2, 3 }, events.OfType<UpdateTotalScannedTargetsEvent>().Select(e => e.Count));

            Assert.Equal(3, CurrentApplication.CountScanningItems);
            Assert.Equal(3, explorer.DiscoveryManager.ScanCounter);
            Assert.Equal(3, explorer.ScanManager.ScanCounter);
            // Only the one enabled IpRange method becomes a job.
            var job = Assert.Single(CurrentApplication.ScanJobParameters);
            Assert.Equal("127.0.0.1-127.0.0.3", job.Target);
            Assert.False(explorer.DiscoveryManager.IsRunning || explorer.ScanManager.IsRunning);
            // After the end every flag, the start date and the queue are reset, so a new run can
            // start.
            Assert.False(explorer.DiscoveryManager.IsStartScanningCalled || explorer.ScanManager.IsStartScanningCalled);
            Assert.Null(explorer.DiscoveryManager.StartDate);
            Assert.Empty(explorer.ScanManager.GetQueueTasks(10));
        }

        [Fact]
        public void StoppedRun_EndsAtOnce_TellsNothingMore_AndTheWizardsRunStartsAfterIt()
        {
            StoreOptions("/usr/bin/nmap");
            StoreMethod(DiscoveryType.IpRange, "127.0.0.1-127.0.0.40", true);
            var wizardMethod = StoreMethod(DiscoveryType.IpRange, "127.0.0.5", true);
            var explorer = CurrentApplication.NetworkExplorer;
            // With one task each, 40 targets leave work queued when the first nmap result arrives.
            explorer.DiscoveryManager.SetNumberOfParallelTasks(1);
            explorer.ScanManager.SetNumberOfParallelTasks(1);

            explorer.DiscoveryManager.DiscoverMethodsByType(DiscoveryType.IpRange);
            Assert.True(_nmapDone.Wait(RunTimeout));
            // More than one task is queued, so stopping has work to drop.
            Assert.True(explorer.ScanManager.GetQueueTasks(10).Count > 1);
            // As the wizard's Finish does.
            explorer.DiscoveryManager.StopScanning();
            explorer.ScanManager.StopScanning();

            // The end event has come before StopScanning returns.
            Assert.True(_ended.IsSet);
            Assert.False(explorer.DiscoveryManager.IsRunning || explorer.ScanManager.IsRunning);
            Assert.Empty(explorer.ScanManager.GetQueueTasks(10));
            Assert.True(explorer.ScanManager.ScanCounter < 40);
            var told = Events().Count;
            // 1.5 s with no new events shows that no dropped task keeps reporting.
            Thread.Sleep(1500);
            Assert.Equal(told, Events().Count);

            // The event is reset so the wait below sees only the wizard's run end.
            _ended.Reset();
            CurrentApplication.Wizard = new Wizard { IpRangeScanningMethodId = wizardMethod.Id };
            // Only the wizard's IpRange method runs, so the single job is 127.0.0.5.
            CurrentApplication.DiscoverLast();
            Assert.True(_ended.Wait(RunTimeout));
            var job = Assert.Single(CurrentApplication.ScanJobParameters);
            Assert.Equal("127.0.0.5", job.Target);
            Assert.Contains(Events().Skip(told).OfType<ScanDetailsNotificationEvent>(), n => n.Target == "127.0.0.5" && n.NmapStatus == ExternalToolStatusType.Reported);
            // The explorer is reached through CurrentApplication and keeps this setting. It is set
            // back so later tests don't run one task at a time.
            explorer.DiscoveryManager.SetNumberOfParallelTasks(8);
            explorer.ScanManager.SetNumberOfParallelTasks(8);
        }

        [Fact]
        public void InvalidNmapPath_IsReportedForEachTarget_AndTheRunStillEnds()
        {
            StoreOptions("/nonexistent/nmap");
            StoreMethod(DiscoveryType.IpRange, "127.0.0.1-127.0.0.3", true);

            CurrentApplication.NetworkExplorer.DiscoveryManager.DiscoverMethodsByType(DiscoveryType.IpRange);

            Assert.True(_ended.Wait(RunTimeout));
            var events = Events();
            var errors = events.OfType<ScanningErrorEvent>().ToList();
            // Each target gives one error.
            Assert.Equal(Loopback, errors.Select(e => e.Target).OrderBy(t => t));
            Assert.All(errors, e => Assert.Contains("Nmap failed: /nonexistent/nmap", e.Message));
            var nmap = events.OfType<ScanDetailsNotificationEvent>().Where(n => n.NmapMessage != null).ToList();
            Assert.Equal(3, nmap.Count);
            Assert.All(nmap, n => Assert.Equal(ExternalToolStatusType.NotExecute, n.NmapStatus));
            Assert.DoesNotContain(nmap, n => n.NmapMessage.Contains("- OK"));
            // The method says no Windows scan.
            Assert.DoesNotContain(events.OfType<ScanDetailsNotificationEvent>(), n => n.WmiMessage != null);
            // Failed targets still count as scanned.
            Assert.Equal(3, events.OfType<UpdateTotalScannedTargetsEvent>().Last().Count);
        }

        private static void StoreOptions(string nmapPath)
        {
            // "Use scanner application directly": the stored path is the nmap to run.
            DataAccess.ApplicationOptions.Update(new ApplicationOption { ApplicationPath = nmapPath, IsUseNMapApplicationWithoutInstaller = true });
        }

        /// <summary>
        /// Create's return value is not kept; callers use the Id of the returned object.
        /// </summary>
        private static ScanningMethod StoreMethod(DiscoveryType discoveryType, string target, bool isNoWindows, bool isEnabled = true)
        {
            var method = new ScanningMethod { DiscoveryType = discoveryType, Target = target, Enabled = isEnabled, IsNoWindows = isNoWindows };
            DataAccess.ScanningMethods.Create(method);
            return method;
        }

        private void Record<T>()
        {
            CurrentApplication.EventSystem.Subscribe<T>(e =>
            {
                // Events that arrive after Dispose are ignored.
                if (!_isRecording) return;
                // Events arrive from the scanning threads; Events copies the list under the same
                // lock.
                lock (_events) _events.Add(e);
                if (e is ScanProcessStateEvent state && !state.IsRunning) _ended.Set();
                if (e is ScanDetailsNotificationEvent n && n.NmapStatus == ExternalToolStatusType.Reported) _nmapDone.Set();
            });
        }

        private List<object> Events()
        {
            // A copy lets callers enumerate while more events arrive.
            lock (_events) return _events.ToList();
        }
    }
}
