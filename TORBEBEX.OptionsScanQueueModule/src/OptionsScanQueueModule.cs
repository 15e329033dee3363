/*
 * Prism module whose Initialize registers OptionsScanQueueUserControl with the OptionsScanQueue
 * region, so that view is created when the region is shown. The constructor only keeps the
 * injected region manager, which Initialize then uses, so construction must come before
 * Initialize.
 */
using System.Windows;

using Microsoft.Practices.Prism.Modularity;
using Microsoft.Practices.Prism.Regions;

using TORBEBEX.ApplicationLogger;
using TORBEBEX.Desktop.Common;
using TORBEBEX.OptionsScanQueueModule.Views;
using ServiceStack.Text;

namespace TORBEBEX.OptionsScanQueueModule
{
    public class OptionsScanQueueModule : IModule
    {
        readonly IRegionManager _regionManager;

        public OptionsScanQueueModule(IRegionManager regionManager)
        {
            TorbebexLogger.GetLogger.Debug("Method: OptionsScanQueueModule - Started");
            // Dump serializes the region manager only for the trace log.
            TorbebexLogger.GetLogger.Trace(@"Method: OptionsScanQueueModule - Parameters {0}", regionManager.Dump());

            _regionManager = regionManager;

            TorbebexLogger.GetLogger.Debug("Method: OptionsScanQueueModule - Finished");
        }

        public void Initialize()
        {
            TorbebexLogger.GetLogger.Debug("Method: Initialize - Started");

            _regionManager.RegisterViewWithRegion(RegionNameType.OptionsScanQueue, typeof(OptionsScanQueueUserControl));

            TorbebexLogger.GetLogger.Debug("Method: Initialize - Finished");
        }
    }
}
