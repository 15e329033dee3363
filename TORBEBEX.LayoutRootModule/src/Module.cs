/*
 * Registers the root layout view with its region when the module is initialized. The region
 * manager comes in through the constructor and is kept for `Initialize`, which does the
 * registration. Both methods log their start and finish at debug level.
 */
using Microsoft.Practices.Prism.Modularity;
using Microsoft.Practices.Prism.Regions;
using TORBEBEX.ApplicationLogger;
using TORBEBEX.Desktop.Common;
using TORBEBEX.LayoutRootModule.Views;

namespace TORBEBEX.LayoutRootModule
{
    public class Module : IModule
    {
        /// <summary>
        /// Set once in the constructor and read only by `Initialize`.
        /// </summary>
        private readonly IRegionManager _regionManager;

        /// <summary>
        /// Constructor method init
        /// </summary>
        /// <param name="regionManager"></param>
        public Module(IRegionManager regionManager)
        {
            TorbebexLogger.GetLogger.Debug($"Method: Module - Started");

            #region Responsibility: Initialize the class
            _regionManager = regionManager;
            #endregion

            TorbebexLogger.GetLogger.Debug($"Method: Module - Finished");
        }

        /// <summary>
        /// Method responsible by module initialize
        /// </summary>
        public void Initialize()
        {
            TorbebexLogger.GetLogger.Debug($"Method: Initialize - Started");

            #region Responsibility: register view
            // This records the view type against the `RootLayout` region, so Prism creates
            // `RootLayoutUserControl` when that region is available rather than at this call.
            _regionManager.RegisterViewWithRegion(RegionNameType.RootLayout, typeof(RootLayoutUserControl));
            #endregion

            TorbebexLogger.GetLogger.Debug($"Method: Initialize - Finished");
        }
    }
}
