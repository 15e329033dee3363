using System.Collections.Generic;
using System.Linq;
using TORBEBEX.ApplicationLogger;
using TORBEBEX.Core.BOL.Managers;
using TORBEBEX.Core.DAL;
using TORBEBEX.Desktop.Common.CustomEvents;

namespace TORBEBEX.Desktop.Common
{
    public static partial class CurrentApplication
    {
        /// <summary>
        /// The scanning engine.
        /// </summary>
        public static NetworkExplorer NetworkExplorer { get; } = new NetworkExplorer();

        /// <summary>
        /// The number of targets in the current (or last) run.
        /// </summary>
        public static int CountScanningItems
        {
            get { return NetworkExplorer.CountScanningItems; }
        }

        /// <summary>
        /// The scanning methods of the current (or last) run.
        /// </summary>
        public static List<ScanJob> ScanJobParameters
        {
            get { return NetworkExplorer.ScanJobParameters; }
        }

        /// <summary>
        /// The ribbon's Scan: a run over every enabled scanning method.
        /// </summary>
        public static void DiscoverDefault()
        {
            TorbebexLogger.GetLogger.Debug("Method: DiscoverDefault - Started");

            EventSystem.Publish(new ScanProcessStateEvent { IsRunning = true, ProcessMessage = "Discovering started..." });
            NetworkExplorer.Discover(DataAccess.ScanningMethods.ReadAll().Where(m => m.Enabled).ToList());

            TorbebexLogger.GetLogger.Debug("Method: DiscoverDefault - Finished");
        }

        /// <summary>
        /// A run over the scanning methods that the wizard's Finish saved. The argument is there so
        /// that it can be subscribed as an event handler; it is not used.
        /// </summary>
        public static void DiscoverLast(object sender = null)
        {
            TorbebexLogger.GetLogger.Debug("Method: DiscoverLast - Started");

            var ids = Wizard == null ? new long[0] : new[] { Wizard.IpRangeScanningMethodId, Wizard.DomainScanningMethodId };
            EventSystem.Publish(new ScanProcessStateEvent { IsRunning = true, ProcessMessage = "Discovering started..." });
            NetworkExplorer.Discover(ids.Where(id => id > 0).Select(DataAccess.ScanningMethods.ReadById).Where(m => m != null).ToList());

            TorbebexLogger.GetLogger.Debug("Method: DiscoverLast - Finished");
        }
    }
}
