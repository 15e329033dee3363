using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using TORBEBEX.ApplicationLogger;
using TORBEBEX.Core.BOL.Entities;
using TORBEBEX.Core.DAL;
using TORBEBEX.Desktop.Common;
using TORBEBEX.Desktop.Common.CustomEvents;

namespace TORBEBEX.Core.BOL.Managers
{
    /// <summary>
    /// The scanning engine: one run at a time lists the targets of some scanning methods, the
    /// DiscoveryManager pings them and hands those that answer to the ScanManager, which runs nmap
    /// and WMI on them. Every change is published to the screens, in the order it happened.
    /// </summary>
    public class NetworkExplorer
    {
        #region Fields

        /// <summary>
        /// Guards the state of the run and of both managers.
        /// </summary>
        internal readonly object Sync = new object();

        /// <summary>
        /// Taken before Sync by whatever publishes, so that the events go out one at a time and in
        /// the order of the changes they tell of.
        /// </summary>
        internal readonly object PublishSync = new object();

        private List<ScanJob> _scanJobs = new List<ScanJob>();
        private bool _isRunActive;
        private bool _isListing;
        private int _finishedCount;

        #endregion

        #region Constructor

        public NetworkExplorer()
        {
            DiscoveryManager = new DiscoveryManager(this);
            ScanManager = new ScanManager(this);
        }

        #endregion

        #region Properties

        public DiscoveryManager DiscoveryManager { get; }

        public ScanManager ScanManager { get; }

        /// <summary>
        /// The Scan row of the current (or last) run; 0 before the first run, until the scan
        /// details screen stores rows under a Scan of its own.
        /// </summary>
        public long ScanId { get; set; }

        /// <summary>
        /// The targets of the current (or last) run; 0 until they are listed.
        /// </summary>
        public int CountScanningItems { get; private set; }

        /// <summary>
        /// The scanning methods of the current (or last) run.
        /// </summary>
        public List<ScanJob> ScanJobParameters
        {
            get
            {
                lock (Sync)
                {
                    return _scanJobs.ToList();
                }
            }
        }

        /// <summary>
        /// The number of the current run; a task of an earlier run finds another number and stops.
        /// </summary>
        internal int Run { get; private set; }

        #endregion

        #region Internal Methods

        /// <summary>
        /// Starts a run over the scanning methods and returns at once: the Scan row is created, the
        /// targets are listed and worked on in the background. Nothing is started while a run goes
        /// on.
        /// </summary>
        internal void Discover(List<ScanningMethod> scanningMethods)
        {
            TorbebexLogger.GetLogger.Debug("Method: Discover - Started");

            lock (PublishSync)
            {
                int run;
                CancellationToken token;
                lock (Sync)
                {
                    if (_isRunActive)
                    {
                        TorbebexLogger.GetLogger.Info("Method: Discover - Finished: a run is already going on");
                        return;
                    }

                    ScanId = DataAccess.Scans.Create(new Scan());
                    run = ++Run;
                    _isRunActive = true;
                    _isListing = true;
                    _finishedCount = 0;
                    CountScanningItems = 0;
                    _scanJobs = scanningMethods.Select(m => new ScanJob { Target = m.Target, DiscoveryType = m.DiscoveryType }).ToList();
                    var option = CurrentApplication.ApplicationOption;
                    DiscoveryManager.Start(option.IpThreads);
                    ScanManager.Start(option.ComputerThreads);
                    DiscoveryManager.StartDate = DateTime.Now;
                    token = DiscoveryManager.Token;
                }

                Tell(new DataProcessingEvent { IsRunning = true });
                // The scan details screen empties its grid for the new run.
                Tell(new UpdateScanningInfoUiEvent { IsEnabled = false });
                Task.Factory.StartNew(() => ListTargets(run, token, scanningMethods), TaskCreationOptions.LongRunning);
            }

            TorbebexLogger.GetLogger.Debug("Method: Discover - Finished");
        }

        /// <summary>
        /// Publishes the payload unless the token was cancelled: after a stop nothing more is told
        /// of the stopped work.
        /// </summary>
        internal void Publish<T>(CancellationToken token, T payload)
        {
            lock (PublishSync)
            {
                if (!token.IsCancellationRequested)
                {
                    Tell(payload);
                }
            }
        }

        /// <summary>
        /// A failed step of a target: its row in the scan details gets the step's message and
        /// status NotExecute, and the error is published.
        /// </summary>
        internal void PublishError(CancellationToken token, string target, string step, string detail)
        {
            TorbebexLogger.GetLogger.Warn("Method: PublishError - {0} failed on {1}: {2}", step, target, detail);

            var time = DateTime.Now.ToString("HH:mm:ss.fff");
            if (step == ScanManager.WmiStep)
            {
                // The screens read ScanningErrorEvent as a failure of the row's Nmap part.
                Publish(token, new ScanDetailsNotificationEvent { Target = target, WmiMessage = $"{time} {step} failed: {detail} - NO DATA", WmiStatus = ExternalToolStatusType.NotExecute });
                return;
            }
            Publish(token, new ScanDetailsNotificationEvent { Target = target, NmapMessage = $"{time} {step} did not run", NmapStatus = ExternalToolStatusType.NotExecute });
            Publish(token, new ScanningErrorEvent { Target = target, Message = $"{time} {step} failed: {detail}" });
        }

        // The methods below are called with Sync held.

        internal int CountFinished()
        {
            return ++_finishedCount;
        }

        /// <summary>
        /// Ends the managers' parts that are over, and the run when both are; true when the run
        /// ended now.
        /// </summary>
        internal bool UpdateRunState()
        {
            if (!_isRunActive)
            {
                return false;
            }

            var isDiscoveryOver = DiscoveryManager.IsStopped || (!_isListing && DiscoveryManager.IsEmpty);
            if (!isDiscoveryOver)
            {
                return false;
            }

            DiscoveryManager.Finish();
            if (!ScanManager.IsStopped && !ScanManager.IsEmpty)
            {
                return false;
            }

            _isRunActive = false;
            var option = CurrentApplication.ApplicationOption;
            DiscoveryManager.End(option.IpThreads);
            ScanManager.End(option.ComputerThreads);
            DiscoveryManager.StartDate = null;
            return true;
        }

        // Called with PublishSync held.
        internal void PublishQueueChanged(bool isEnded, int finished = 0)
        {
            if (finished > 0)
            {
                Tell(new UpdateTotalScannedTargetsEvent { Count = finished });
            }
            Tell(new ScanProcessIPsEvent());
            if (isEnded)
            {
                TorbebexLogger.GetLogger.Info("Method: PublishQueueChanged - The run of scan {0} ended", ScanId);
                // The scan details screen saves its rows as the run's AssetScanInfos.
                Tell(new UpdateScanningInfoUiEvent { IsEnabled = true });
                Tell(new DataProcessingEvent { IsRunning = false });
                Tell(new ScanProcessStateEvent { IsRunning = false, ProcessMessage = "Scanning finished" });
            }
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Lists the targets of every scanning method (each target once) and queues them for
        /// discovery. A method whose targets can't be listed is reported under its own Target.
        /// </summary>
        private void ListTargets(int run, CancellationToken token, List<ScanningMethod> scanningMethods)
        {
            TorbebexLogger.GetLogger.Debug("Method: ListTargets - Started");

            var tasks = new List<QueueTask>();
            var listed = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
            foreach (var scanningMethod in scanningMethods)
            {
                try
                {
                    var targets = DiscoveryManager.ListTargets(scanningMethod).ToList();
                    tasks.AddRange(targets.Where(listed.Add).Select(t => new QueueTask { Target = t, ScanningMethod = scanningMethod }));
                }
                catch (Exception e)
                {
                    Publish(token, new ScanDetailsNotificationEvent
                    {
                        Target = scanningMethod.Target,
                        DiscoveryStatusMessage = $"{DateTime.Now:HH:mm:ss.fff} Discovering started"
                    });
                    PublishError(token, scanningMethod.Target, "Listing", e.Message);
                }
            }

            lock (PublishSync)
            {
                bool isEnded;
                lock (Sync)
                {
                    if (run != Run || !_isRunActive)
                    {
                        return;
                    }
                    _isListing = false;
                    CountScanningItems = tasks.Count;
                    DiscoveryManager.Enqueue(run, tasks);
                    isEnded = UpdateRunState();
                }
                Tell(new UpdateTotalForScanningEvent());
                PublishQueueChanged(isEnded);
            }

            TorbebexLogger.GetLogger.Debug("Method: ListTargets - Finished: {0} targets", tasks.Count);
        }

        /// <summary>
        /// Publishes to the screens. A handler that throws is logged: the engine's task goes on, so
        /// the run still reaches its end.
        /// </summary>
        private static void Tell<T>(T payload)
        {
            try
            {
                CurrentApplication.EventSystem.Publish(payload);
            }
            catch (Exception e)
            {
                TorbebexLogger.GetLogger.Error(e, "Method: Tell - A handler of {0} failed", typeof(T).Name);
            }
        }

        #endregion
    }
}
