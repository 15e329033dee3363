/*
 * Prism module that places MainHolderUserControl in the main region. The constructor keeps the
 * injected region manager, and Initialize, called after construction, registers the view type with
 * that manager.
 */
using Microsoft.Practices.Prism.Modularity;
using Microsoft.Practices.Prism.Regions;
using TORBEBEX.ApplicationLogger;
using TORBEBEX.Desktop.Common;
using TORBEBEX.MainModule.Views;
using ServiceStack.Text;

namespace TORBEBEX.MainModule
{
    /// <summary>
    /// Main view holder
    /// </summary>
    public class MainModule : IModule
    {
        private readonly IRegionManager _regionManager;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="regionManager">IRegionManager</param>
        public MainModule(IRegionManager regionManager)
        {
            TorbebexLogger.GetLogger.Debug("Method: MainModule - Started");
            TorbebexLogger.GetLogger.Trace("Method: MainModule - Parameters {0}", regionManager.Dump());

            _regionManager = regionManager;
            TorbebexLogger.GetLogger.Debug("Method: MainModule - Finished");
        }

        public void Initialize()
        {
            TorbebexLogger.GetLogger.Debug("Method: Initialize - Started");
            // A type is registered here, not an instance. The region builds the control itself
            // when the region is created, so the view's constructor runs then, not during this
            // call.
            _regionManager.RegisterViewWithRegion(RegionNameType.MainRegion, typeof (MainHolderUserControl));
            TorbebexLogger.GetLogger.Debug("Method: Initialize - Finished");
        }
    }
}
