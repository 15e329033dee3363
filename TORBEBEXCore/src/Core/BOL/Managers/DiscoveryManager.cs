using System;
using System.Collections.Generic;
using System.DirectoryServices;
using System.Linq;
using System.Net.NetworkInformation;
using System.Runtime.CompilerServices;
using System.Threading;
using TORBEBEX.ApplicationLogger;
using TORBEBEX.Core.BOL.Entities;
using TORBEBEX.Core.DAL;
using TORBEBEX.Core.Helpers;
using TORBEBEX.Desktop.Common.CustomEvents;

namespace TORBEBEX.Core.BOL.Managers
{
    /// <summary>
    /// Discovery: lists the targets of the scanning methods and pings each (unless its method says
    /// no ping); a target that answers goes to the ScanManager.
    /// </summary>
    public class DiscoveryManager : QueueManager
    {
        #region Fields

        private const int DefaultPingTimeout = 1000;

        #endregion

        #region Constructor

        internal DiscoveryManager(NetworkExplorer networkExplorer) : base(networkExplorer)
        {
        }

        #endregion

        #region Properties

        /// <summary>
        /// When the current run started; null while no run goes on.
        /// </summary>
        public DateTime? StartDate { get; internal set; }

        /// <summary>
        /// The targets waiting for their discovery.
        /// </summary>
        public List<QueueTask> TargetsQueue
        {
            get { return GetQueueTasks(int.MaxValue).Where(t => t.State == QueueTaskState.Awaiting).ToList(); }
        }

        /// <summary>
        /// The targets held by a discovery task until they answer or time out.
        /// </summary>
        public List<QueueTask> TargetsOnHold
        {
            get { return GetQueueTasks(int.MaxValue).Where(t => t.State == QueueTaskState.Processing).ToList(); }
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Starts a run over the enabled scanning methods of that type and returns at once.
        /// </summary>
        public void DiscoverMethodsByType(DiscoveryType discoveryType)
        {
            TorbebexLogger.GetLogger.Debug("Method: DiscoverMethodsByType - Started: {0}", discoveryType);

            NetworkExplorer.Discover(DataAccess.ScanningMethods.ReadByDiscoveryType(discoveryType).Where(m => m.Enabled).ToList());

            TorbebexLogger.GetLogger.Debug("Method: DiscoverMethodsByType - Finished");
        }

        #endregion

        #region Internal Methods

        /// <summary>
        /// The targets of the scanning method: every address of an IP range, the computers of an AD
        /// domain (in the enabled OU filters, when there are any) or of a workgroup, else the Target
        /// itself.
        /// </summary>
        internal IEnumerable<string> ListTargets(ScanningMethod scanningMethod)
        {
            TorbebexLogger.GetLogger.Debug("Method: ListTargets - Started/Finished: {0}", scanningMethod.Target);

            switch (scanningMethod.DiscoveryType)
            {
                case DiscoveryType.IpRange:
                    return LocalIpHelper.IpList(scanningMethod.Target);
                case DiscoveryType.AdDomainRange:
                    var ouFilters = DataAccess.OuFilters.ReadAll().Where(f => f.IsEnabled && !string.IsNullOrWhiteSpace(f.Name))
                        .Select(f => f.Name.Trim().StartsWith("OU=", StringComparison.OrdinalIgnoreCase) ? f.Name.Trim() : "OU=" + f.Name.Trim())
                        .ToList();
                    using (var credential = ScanManager.ReadCredentials(scanningMethod).FirstOrDefault())
                    {
                        return ListDomainComputers(scanningMethod.Target, credential?.Username, credential?.Password, ouFilters);
                    }
                case DiscoveryType.WorkGroup:
                    return ListWorkgroupComputers(scanningMethod.Target);
                default:
                    return new[] { scanningMethod.Target };
            }
        }

        internal override bool Process(QueueTask task, int run, CancellationToken token)
        {
            NetworkExplorer.Publish(token, new ScanDetailsNotificationEvent
            {
                Target = task.Target,
                DiscoveryStatusMessage = $"{DateTime.Now:HH:mm:ss.fff} Discovering started"
            });

            if (!task.ScanningMethod.IsNoPing)
            {
                bool isAnswering;
                try
                {
                    using (var ping = new Ping())
                    {
                        var timeout = task.ScanningMethod.TimeOut > 0 ? task.ScanningMethod.TimeOut : DefaultPingTimeout;
                        isAnswering = ping.Send(task.Target, timeout).Status == IPStatus.Success;
                    }
                }
                catch (Exception e)
                {
                    NetworkExplorer.PublishError(token, task.Target, "Ping", (e.InnerException ?? e).Message);
                    return true;
                }

                if (!isAnswering)
                {
                    NetworkExplorer.Publish(token, new ScanDetailsNotificationEvent
                    {
                        Target = task.Target,
                        NmapMessage = $"{DateTime.Now:HH:mm:ss.fff} No answer to ping - NO DATA",
                        NmapStatus = ExternalToolStatusType.NotExecute
                    });
                    return true;
                }
            }

            lock (NetworkExplorer.Sync)
            {
                // After a stop of discovery, no more targets go on to scanning.
                return token.IsCancellationRequested || !NetworkExplorer.ScanManager.Enqueue(run, new[] { task });
            }
        }

        #endregion

        #region Private Methods

        // The directory calls are kept in methods of their own: where System.DirectoryServices or
        // its providers are missing, only calling these fails, inside the caller's error path.
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static List<string> ListDomainComputers(string domain, string username, string password, List<string> ouFilters)
        {
            using (var root = new DirectoryEntry("LDAP://" + domain, username, password))
            using (var searcher = new DirectorySearcher(root, "(objectCategory=computer)", new[] { "dNSHostName", "name", "distinguishedName" }) { PageSize = 500 })
            using (var results = searcher.FindAll())
            {
                return results.Cast<SearchResult>()
                    .Where(r => ouFilters.Count == 0 || ouFilters.Any(ou => ("," + ReadProperty(r, "distinguishedName") + ",").IndexOf("," + ou + ",", StringComparison.OrdinalIgnoreCase) >= 0))
                    .Select(r => ReadProperty(r, "dNSHostName") ?? ReadProperty(r, "name"))
                    .Where(name => !string.IsNullOrEmpty(name))
                    .ToList();
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static string ReadProperty(SearchResult result, string name)
        {
            return result.Properties[name].Count > 0 ? result.Properties[name][0] as string : null;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static List<string> ListWorkgroupComputers(string workgroup)
        {
            var computers = new List<string>();
            using (var root = new DirectoryEntry("WinNT://" + workgroup))
            {
                foreach (DirectoryEntry child in root.Children)
                {
                    using (child)
                    {
                        if (child.SchemaClassName == "Computer")
                        {
                            computers.Add(child.Name);
                        }
                    }
                }
            }
            return computers;
        }

        #endregion
    }
}
