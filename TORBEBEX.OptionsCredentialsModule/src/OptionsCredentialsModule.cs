/*
 * Prism module that adds the credentials options screen to the shell. Prism builds the module with
 * an injected region manager, which the constructor keeps. It later calls Initialize, which
 * registers the view so that Prism creates it whenever the OptionsCredentials region appears.
 */
using Microsoft.Practices.Prism.Modularity;
using Microsoft.Practices.Prism.Regions;
using TORBEBEX.ApplicationLogger;
using TORBEBEX.Desktop.Common;
using TORBEBEX.OptionsCredentialsModule.Views;

namespace TORBEBEX.OptionsCredentialsModule
{
    public class OptionsCredentialsModule : IModule
    {
        private readonly IRegionManager _regionManager;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="regionManager"></param>
        public OptionsCredentialsModule(IRegionManager regionManager)
        {
            TorbebexLogger.GetLogger.Debug($"Method: {nameof(OptionsCredentialsModule)} - Started");

            _regionManager = regionManager;

            TorbebexLogger.GetLogger.Debug($"Method: {nameof(OptionsCredentialsModule)} - Finished");
        }

        /// <summary>
        /// Initializes the application
        /// </summary>
        public void Initialize()
        {
            TorbebexLogger.GetLogger.Debug($"Method: {nameof(Initialize)} - Started");

            // Registers the view by type, not as an instance, so Prism itself builds
            // OptionsCredentialsUserControl when the region is created rather than now.
            _regionManager.RegisterViewWithRegion(RegionNameType.OptionsCredentials, typeof(OptionsCredentialsUserControl));

            TorbebexLogger.GetLogger.Debug($"Method: {nameof(Initialize)} - Finished");
        }
    }
}
