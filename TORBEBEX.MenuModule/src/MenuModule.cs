/*
 * Adds the ribbon menu view to the menu region once the module loads. The constructor stores the
 * region manager passed to it, and Initialize uses that manager afterwards to register the view.
 */
namespace TORBEBEX.MenuModule
{
    #region Using Directives


    using TORBEBEX.ApplicationLogger;
    using TORBEBEX.Desktop.Common;
    using TORBEBEX.MenuModule.Views;

    using Microsoft.Practices.Prism.Modularity;
    using Microsoft.Practices.Prism.Regions;

    #endregion

    /// <summary>
    /// Add menu strip module to the workspace region
    /// </summary>
    public class MenuModule : IModule
    {
        #region Fields

        /// <summary>
        /// Set once in the constructor; Initialize depends on it being assigned.
        /// </summary>
        private readonly IRegionManager _regionManager;

        #endregion Fields

        #region Constructors

        public MenuModule(IRegionManager regionManager)
        {
            TorbebexLogger.GetLogger.Debug("Method: MenuModule - Started");

            this._regionManager = regionManager;

            TorbebexLogger.GetLogger.Debug("Method: MenuModule - Finished");
        }
        #endregion Constructors

        #region Methods

        #region IModule Members

        public void Initialize()
        {
            TorbebexLogger.GetLogger.Debug("Method: Initialize - Started");

            // Prism view discovery creates the ribbon control by type when the menu region is
            // shown, not at this call.
            this._regionManager.RegisterViewWithRegion(RegionNameType.MenuRegion, typeof(RibbonMenuUserControl));
            
            TorbebexLogger.GetLogger.Debug("Method: Initialize - Finished");
        }
        #endregion

        #endregion Methods
    }
}
