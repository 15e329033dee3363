/*
 * Builds queue snapshots from the application's discovery and scan managers, and stops or clears
 * both managers. Each read helper checks its manager for null and returns 0 or an empty list, so a
 * snapshot can be built before either manager exists. ClearQueue marks both managers as canceling,
 * stops them and publishes a not-running ScanProcessStateEvent. StopScanning only stops them, then
 * blocks for twelve seconds. The managers are read through CurrentApplication.NetworkExplorer on
 * every call and are never cached.
 */
using System.Collections.Generic;
using System.Net.Sockets;
using System.Threading;
using TORBEBEX.ApplicationLogger;
using TORBEBEX.Core.BOL.Entities;
using TORBEBEX.Core.BOL.Managers;
using TORBEBEX.Core.Helpers;
using TORBEBEX.Desktop.Common;
using TORBEBEX.Desktop.Common.CustomEvents;

namespace TORBEBEX.OptionsScanQueueModule.Services
{
    public class OptionsScanQueueService : IOptionsScanQueueService
    {
        #region Fields
        /// <summary>
        /// Number of queue tasks requested from each manager's GetQueueTasks for the grids.
        /// </summary>
        private const int QueueGridRowsCount = 10;
        #endregion

        #region Public Methods

        public DiscoveringQueue GetDiscoveringQueue()
        {
            TorbebexLogger.GetLogger.Debug(@"Method: GetDiscoveringQueue - Started");

            // Each call reads the managers afresh; with no discovery manager TotalScan is 0 and
            // ScanStartDateTime is null, which hides the running text. The IP grid data comes from
            // the private GetDiscoveringQueue(int) overload, not from this method.
            // DiscoveryQueueCount is filled only for the IP side, so the Windows side keeps 0.
            return new DiscoveringQueue
            {
                ScanServerName = GetHostName(),
                TotalScan = CurrentApplication.NetworkExplorer.DiscoveryManager?.ScanCounter ?? 0,
                ScanStartDateTime = CurrentApplication.NetworkExplorer.DiscoveryManager?.StartDate,
                IpScanningInformaiton = new ScanningInformation
                {
                    DiscoveryQueueCount = GetdiscoveryTargetsQueue(),
                    OnHoldCount = GetDiscoveringQueueOnHold(),
                    RunningCount = GetDiscoveringQueueRunningCount(),
                    QueueTaskData = GetDiscoveringQueue(QueueGridRowsCount)
                },
                WindowsScanningInformaiton = new ScanningInformation()
                                                {
                                                    OnHoldCount = GetScanningQueueOnHold(),
                                                    RunningCount = GetScanningQueueRunningCount(),
                                                    QueueTaskData = GetScanQueue(QueueGridRowsCount)
                                                }

            };
        }

        public void ClearQueue()
        {
            TorbebexLogger.GetLogger.Debug(@"Method: ClearQueue - Started");

            if (CurrentApplication.NetworkExplorer.DiscoveryManager != null)
            {//clear discovering queue
                // Sets IsCanceling before StopScanning; StopScanning below calls the same stop
                // without setting this flag.
                CurrentApplication.NetworkExplorer.DiscoveryManager.IsCanceling = true;
                CurrentApplication.NetworkExplorer.DiscoveryManager.StopScanning();
            }

            //clear scanning queue
            if (CurrentApplication.NetworkExplorer.ScanManager != null)
            {
                CurrentApplication.NetworkExplorer.ScanManager.IsCanceling = true;
                CurrentApplication.NetworkExplorer.ScanManager.StopScanning();  
            }

            // Reports the process as not running, with a single space as message; no sleep
            // follows, so this returns as soon as both stop calls do.
            CurrentApplication.EventSystem.Publish(new ScanProcessStateEvent { IsRunning = false, ProcessMessage = " " });

            TorbebexLogger.GetLogger.Debug(@"Method: ClearQueue - Finished");
        }

        /// <summary>
        /// Called by the view model when both task lists are empty after both managers were
        /// started.
        /// </summary>
        public void StopScanning()
        {
            TorbebexLogger.GetLogger.Debug(@"Method: StopScanning - Started");

            if (CurrentApplication.NetworkExplorer.DiscoveryManager != null)
            {//clear discovering queue
                CurrentApplication.NetworkExplorer.DiscoveryManager.StopScanning();
            }

            //clear scanning queue
            if (CurrentApplication.NetworkExplorer.ScanManager != null)
            {
                CurrentApplication.NetworkExplorer.ScanManager.StopScanning();
            }
            // Blocks the calling thread for 12000 ms (12 s) after both stop calls, so the caller,
            // including the view model's refresh, waits that long.
            Thread.Sleep(12000);

            TorbebexLogger.GetLogger.Debug(@"Method: StopScanning - Finished");
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Overload of the public GetDiscoveringQueue; passes count to the discovery manager's
        /// GetQueueTasks, or returns an empty list when there is no manager.
        /// </summary>
        List<QueueTask> GetDiscoveringQueue(int count)
        {
            TorbebexLogger.GetLogger.Debug(@"Method: GetDiscoveringQueue - Started");
            TorbebexLogger.GetLogger.Trace(@"Method: GetDiscoveringQueue - Parameter {0}", count.ToString());

            if (CurrentApplication.NetworkExplorer.DiscoveryManager == null)
            {
                return new List<QueueTask>();
            }

            return CurrentApplication.NetworkExplorer.DiscoveryManager.GetQueueTasks(count);
        }

        /// <summary>
        /// Total targets known to discovery, e.g. 3 on hold plus 5 queued gives 8; 0 without a
        /// discovery manager.
        /// </summary>
        private int GetdiscoveryTargetsQueue()
        {
            if (CurrentApplication.NetworkExplorer.DiscoveryManager == null)
            {
                return 0;
            }

            return CurrentApplication.NetworkExplorer.DiscoveryManager.TargetsOnHold.Count +
                   CurrentApplication.NetworkExplorer.DiscoveryManager.TargetsQueue.Count;
        }

        /// <summary>
        /// The on-hold count shown is the manager's AwaitingCount, not TargetsOnHold.
        /// </summary>
        int GetDiscoveringQueueOnHold()
        {
            TorbebexLogger.GetLogger.Debug("Method: GetDiscoveringQueueOnHold - Started");

            if (CurrentApplication.NetworkExplorer.DiscoveryManager == null)
            {
                return 0;
            }

            return CurrentApplication.NetworkExplorer.DiscoveryManager.AwaitingCount;
        }

        int GetDiscoveringQueueRunningCount()
        {
            TorbebexLogger.GetLogger.Debug("Method: GetDiscoveringQueueRunningCount - Started");

            if (CurrentApplication.NetworkExplorer.DiscoveryManager == null)
            {
                return 0;
            }

            return CurrentApplication.NetworkExplorer.DiscoveryManager.ProcessingCount;
        }

        List<QueueTask> GetScanQueue(int count)
        {
            TorbebexLogger.GetLogger.Debug("Method: GetScanQueue - Started");
            TorbebexLogger.GetLogger.Trace(@"Method: GetScanQueue - Parameter {0}", count.ToString());

            if (CurrentApplication.NetworkExplorer.ScanManager == null)
            {
                return new List<QueueTask>();
            }

            return CurrentApplication.NetworkExplorer.ScanManager.GetQueueTasks(count);
        }

        /// <summary>
        /// The scan side mirrors the discovery helpers, using ScanManager's AwaitingCount and
        /// ProcessingCount.
        /// </summary>
        int GetScanningQueueOnHold()
        {
            TorbebexLogger.GetLogger.Debug("Method: GetScanningQueueOnHold - Started");

            if (CurrentApplication.NetworkExplorer.ScanManager == null)
            {
                return 0;
            }

            return CurrentApplication.NetworkExplorer.ScanManager.AwaitingCount;
        }
        int GetScanningQueueRunningCount()
        {
            TorbebexLogger.GetLogger.Debug("Method: GetScanningQueueRunningCount - Started");

            if (CurrentApplication.NetworkExplorer.ScanManager == null)
            {
                return 0;
            }

            return CurrentApplication.NetworkExplorer.ScanManager.ProcessingCount;
        }

        /// <summary>
        /// A new LocalIpHelper is created on each snapshot to read the local host name.
        /// </summary>
        string GetHostName()
        {
            TorbebexLogger.GetLogger.Debug("Method: GetHostName - Started");

            return new LocalIpHelper().GetLocalHostName();
        }
        #endregion Private Methods
    }
}
