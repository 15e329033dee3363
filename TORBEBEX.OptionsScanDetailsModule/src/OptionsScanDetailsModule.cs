namespace TORBEBEX.OptionsScanDetailsModule
{
    using ApplicationLogger;
    using Desktop.Common;
    using LayoutRootModule.Views;
    using Microsoft.Practices.Prism.Modularity;
    using Microsoft.Practices.Prism.Regions;
    using ViewModels;
    using Views;
    using ServiceStack.Text;

    /// <summary>
    /// This class provides the module that will inject the view into main window
    /// </summary>
    public class OptionsScanDetailsModule : IModule
    {
        #region Fields

        /// <summary>
        /// Instance of the <see cref="IRegionManager"/>
        /// </summary>
        private readonly IRegionManager _regionManager;

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="OptionsScanDetailsModule"/> class.
        /// </summary>
        /// <param name="regionManager">An instance of <see cref="IRegionManager"/></param>
        public OptionsScanDetailsModule(IRegionManager regionManager)
        {
            TorbebexLogger.GetLogger.Debug("Method: OptionsScanDetailsModule - Started");
            // Dump serializes the region manager with ServiceStack.Text so the trace log shows its
            // state. This only runs when trace logging is enabled.
            TorbebexLogger.GetLogger.Trace("Method: OptionsScanDetailsModule - Parameters {0}", regionManager.Dump());
            _regionManager = regionManager;

            TorbebexLogger.GetLogger.Debug("Method: OptionsScanDetailsModule - Finished");
        }

        #endregion

        #region Methods

        /// <summary>
        /// This method initialize the <see cref="OptionsScanDetailsModule"/> class.
        /// </summary>
        public void Initialize()
        {
            TorbebexLogger.GetLogger.Debug("Method: Initialize - Started");
            // Registering the view type lets Prism create the scan details control when the region
            // is built. The control is not constructed here.
            _regionManager.RegisterViewWithRegion(RegionNameType.OptionsScanDetails,typeof(ScanDetailsUserControl) );
            TorbebexLogger.GetLogger.Debug("Method: Initialize - Finished");
        }

        #endregion
    }
}
