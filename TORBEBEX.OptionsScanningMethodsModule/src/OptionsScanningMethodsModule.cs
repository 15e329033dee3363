/*
 * Registers the scanning-methods view with its screen region when the Prism module is loaded. The
 * constructor keeps the injected region manager so that Initialize, called later by Prism, can map
 * the ScanningMethods region name to the ScanningMethodsUserControl type.
 */
using TORBEBEX.ApplicationLogger;
using TORBEBEX.Desktop.Common;
using TORBEBEX.OptionsScanningMethodsModule.Views;

using Microsoft.Practices.Prism.Modularity;
using Microsoft.Practices.Prism.Regions;
using ServiceStack.Text;

namespace TORBEBEX.OptionsScanningMethodsModule
{
    public class OptionsScanningMethodsModule : IModule
    {
        readonly IRegionManager _regionManager;

        #region Constructors

        public OptionsScanningMethodsModule(IRegionManager regionManager)
        {
            TorbebexLogger.GetLogger.Debug("Method: OptionsScanningMethodsModule - Started");
            TorbebexLogger.GetLogger.Trace("Method: OptionsScanningMethodsModule - Parameter {0}", regionManager.Dump());

            _regionManager = regionManager;

            TorbebexLogger.GetLogger.Debug("Method: OptionsScanningMethodsModule - Finished");
        }

        #endregion Constructors

        #region IModule Implementation

        public void Initialize()
        {
            TorbebexLogger.GetLogger.Debug("Method: Initialize - Started");

            // Registering the type rather than an instance lets Prism create the control when the
            // region is first displayed.
            _regionManager.RegisterViewWithRegion(RegionNameType.ScanningMethods, typeof(ScanningMethodsUserControl));

            TorbebexLogger.GetLogger.Debug("Method: Initialize - Finished");
        }

        #endregion IModule Implementation
    }
}
