namespace TORBEBEX.MenuModule.Views
{
    #region Using Directives

    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;

    using TORBEBEX.Desktop.Common;
    using TORBEBEX.Desktop.Common.CustomEvents;
    using TORBEBEX.ApplicationLogger;

    using Microsoft.Practices.Prism.PubSubEvents;

    #endregion

    public partial class RibbonMenuUserControl : UserControl
    {
        #region Fields

        private readonly System.Threading.SynchronizationContext _synchronizationContext;

        #endregion Fields

        #region Constructors

        public RibbonMenuUserControl()
        {
            TorbebexLogger.GetLogger.Debug("Method: RibbonMenuUserControl - Started");

            this.InitializeComponent();
            
            // Captured here because the constructor runs on the UI thread. The refresh handler
            // below uses it to get back there from whatever thread publishes.
            this._synchronizationContext = System.Threading.SynchronizationContext.Current;

            //wizard complete event from wizard window
            CurrentApplication.EventSystem.Subscribe<WizardCompleteEvent>(this.OnWizardCompleteEvent); 

            //refresh main ui event, this give up to have visibility on commands,we can see if we have any commands to execute or not
            CurrentApplication.EventSystem.Subscribe<RefreshMainUiEvent>(obj =>
            {
                // The requery is posted to the UI thread so bound ribbon buttons re-evaluate
                // CanExecute there.
                this._synchronizationContext.Post(e => CommandManager.InvalidateRequerySuggested(), null);
            }, ThreadOption.PublisherThread); 

            TorbebexLogger.GetLogger.Debug("Method: RibbonMenuUserControl - Finished");
        }
        #endregion Constructors

        #region Methods

        private void OnWizardCompleteEvent(WizardCompleteEvent entity)
        {
            TorbebexLogger.GetLogger.Info("Method: OnWizardCompleteEvent - Started");

            // Raising Click runs MenuItemScan_OnClick just as a user click would. The subscription
            // uses the default publisher-thread option, so this event must be published on the UI
            // thread.
            this.menuItemScan.RaiseEvent(new RoutedEventArgs(MenuItem.ClickEvent));

            TorbebexLogger.GetLogger.Info("Method: OnWizardCompleteEvent - Finished");
        }

        private void MenuItemScan_OnClick(object sender, RoutedEventArgs e)
        {
            TorbebexLogger.GetLogger.Debug("Method: MenuItemScan_OnClick - Started");

            //this give focus to first button on scanning menu command
            this.tabConfiguration.IsSelected = true;

            //using this method we give focus to scan grid
            this.ribbonButtonScanQueue.Command.Execute(null);

            this.ribbonButtonScanQueue.Focus();

            TorbebexLogger.GetLogger.Debug("Method: MenuItemScan_OnClick - Finished");
        }

        /// <summary>
        /// Loaded can fire again if the ribbon is reloaded, which reopens the methods view each
        /// time.
        /// </summary>
        private void Ribbon_Loaded(object sender, RoutedEventArgs e)
        {
            //using this method we display Scanning methods usercontrol when we open application
            this.ribbonButtonScanningMethods.Command.Execute(null);
        }
        #endregion Methods
    }
}
