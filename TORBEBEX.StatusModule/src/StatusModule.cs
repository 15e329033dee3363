/*
 * Registers the status information view with the status region when the Prism module manager calls
 * Initialize; the constructor only keeps the injected region manager for that call.
 */
using TORBEBEX.ApplicationLogger;
using TORBEBEX.Desktop.Common;
using TORBEBEX.StatusModule.Views;
using Microsoft.Practices.Prism.Modularity;
using Microsoft.Practices.Prism.Regions;
using ServiceStack.Text;

namespace TORBEBEX.StatusModule
{
    public class StatusModule : IModule
    {
        private readonly IRegionManager _regionManager;

        public StatusModule(IRegionManager regionManager)
        {
            TorbebexLogger.GetLogger.Debug("Method: StatusModule - Started");
            TorbebexLogger.GetLogger.Trace("Method: StatusModule - Parameter {0}", regionManager.Dump());

            _regionManager = regionManager;

            TorbebexLogger.GetLogger.Debug("Method: StatusModule - Finished");
        }

        public void Initialize()
        {
            TorbebexLogger.GetLogger.Debug("Method: Initialize - Started");
            // Registering a type rather than an instance lets Prism create the view whenever the
            // named region appears, so the region need not exist yet when this line runs.
            _regionManager.RegisterViewWithRegion(RegionNameType.StatusRegion, typeof(StatusInformationUserControl));
            TorbebexLogger.GetLogger.Debug("Method: Initialize - Finished");
        }
    }
}
