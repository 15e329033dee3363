using Microsoft.Practices.Prism.Modularity;
using TORBEBEX.Desktop.Common;
using Microsoft.Practices.Prism.Regions;
using TORBEBEX.OptionsModule.Views;

namespace TORBEBEX.OptionsModule
{
    /// <summary>
    /// Prism module that puts the scanning-options view into the options region when the module is
    /// loaded.
    /// </summary>
    public class OptionsModule : IModule
    {
        private readonly IRegionManager _regionManager;           

        /// <summary>
        /// The region manager is supplied by the container, so this constructor only stores it and
        /// registers nothing.
        /// </summary>
        public OptionsModule(IRegionManager regionManager)
        {
            TORBEBEX.ApplicationLogger.TorbebexLogger.GetLogger.Debug("Method: OptionsModule - Started");

            _regionManager = regionManager;            

            TORBEBEX.ApplicationLogger.TorbebexLogger.GetLogger.Debug("Method: OptionsModule - Finished");
        }        
        
        public void Initialize()
        {
            TORBEBEX.ApplicationLogger.TorbebexLogger.GetLogger.Debug("Method: Initialize - Started");

            // The view type is registered rather than an instance, so Prism creates the view when
            // the options region is displayed.
            _regionManager.RegisterViewWithRegion(RegionNameType.OptionsRegion, typeof(ScanningOptionsUserControl));

            TORBEBEX.ApplicationLogger.TorbebexLogger.GetLogger.Debug("Method: Initialize - Finished");
        }
    }
}
