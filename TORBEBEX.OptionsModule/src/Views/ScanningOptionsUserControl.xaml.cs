/*
 * Code-behind for a WPF scanning-options view that copies checkbox state into the
 * ScanningOptionsViewModel held in DataContext and resets that view model's IsSettingsChanged
 * flag. The flag is reset in two cases: when the application's main window starts closing, and
 * when the options grid becomes hidden. The constructor wires the main-window Closing handler.
 * Every handler reads the view model by casting DataContext, so the view depends on that view
 * model being set as its DataContext.
 */
using System.Windows.Controls;
using TORBEBEX.OptionsModule.ViewModels;
using TORBEBEX.ApplicationLogger;
using System.Windows;
using System.ComponentModel;

namespace TORBEBEX.OptionsModule.Views
{
    public partial class ScanningOptionsUserControl : UserControl
    {
        public ScanningOptionsUserControl()
        {
            TorbebexLogger.GetLogger.Debug("Method: ScanningOptionsUserControl - Started");
            // Subscribing to the main window's Closing event means IsSettingsChanged is already
            // false by the time the window finishes closing.
            Application.Current.MainWindow.Closing += new CancelEventHandler(PreventAmbiguousNotsaveAlert); // Disable ambiguous notsave alert when closing window
            InitializeComponent();
            TorbebexLogger.GetLogger.Debug("Method: ScanningOptionsUserControl - Finished");
        }

        /// <summary>
        /// Disable settings notsave alert for Options Window when it's closed
        /// </summary>
        private void PreventAmbiguousNotsaveAlert(object sender, CancelEventArgs e)
        {
            // This runs during the main window's Closing event. It only clears the flag and leaves
            // e.Cancel untouched, so closing goes ahead.
            TorbebexLogger.GetLogger.Debug("Method: PreventAmbiguousNotsaveAlert - Started");
            ((ScanningOptionsViewModel) DataContext).IsSettingsChanged = false;
            TorbebexLogger.GetLogger.Debug("Method: PreventAmbiguousNotsaveAlert - Finished");
        }

        /// <summary>
        /// On select enable scanning with credentials
        /// </summary>
        private void CheckBoxEnableScanLogin_OnChecked(object sender, RoutedEventArgs e)
        {
            TorbebexLogger.GetLogger.Debug("Method: CheckBoxEnableScanLogin_OnChecked - Started");
            // Casting a null DataContext yields null, so the check below skips the update when no
            // view model has been attached yet.
            var viewModel = ((ScanningOptionsViewModel) DataContext);
            if (viewModel != null) viewModel.IsEnableScanLoggin = true;
            TorbebexLogger.GetLogger.Debug("Method: CheckBoxEnableScanLogin_OnChecked - Finished");
        }

        /// <summary>
        /// On unselect enable scanning with credentials
        /// </summary>
        private void CheckBoxEnableScanLogin_OnUnchecked(object sender, RoutedEventArgs e)
        {
            TorbebexLogger.GetLogger.Debug("Method: CheckBoxEnableScanLogin_OnUnchecked - Started");
            var viewModel = ((ScanningOptionsViewModel) DataContext);
            if (viewModel != null) viewModel.IsEnableScanLoggin = false;
            TorbebexLogger.GetLogger.Debug("Method: CheckBoxEnableScanLogin_OnUnchecked - Finished");
        }

        /// <summary>
        /// On select enable scanning using nmap application directly.
        /// </summary>
        private void CheckBoxEnableUseApplicationDirectly_OnChecked(object sender, RoutedEventArgs e)
        {
            TorbebexLogger.GetLogger.Debug("Method: CheckBoxEnableUseApplicationDirectly_OnChecked - Started");
            var viewModel = ((ScanningOptionsViewModel) DataContext);
            // This sets IsUseNMapApplicationWithoutInstaller to true. The Unchecked handler below
            // sets it back to false, so the property follows the checkbox state.
            if (viewModel != null) viewModel.IsUseNMapApplicationWithoutInstaller = true;
            TorbebexLogger.GetLogger.Debug("Method: CheckBoxEnableUseApplicationDirectly_OnChecked - Finished");
        }

        /// <summary>
        /// On unselect enable scanning using nmap application directly
        /// </summary>
        private void CheckBoxEnableUseApplicationDirectly_OnUnchecked(object sender, RoutedEventArgs e)
        {
            TorbebexLogger.GetLogger.Debug("Method: CheckBoxEnableUseApplicationDirectly_OnUnchecked - Started");
            var viewModel = ((ScanningOptionsViewModel) DataContext);
            if (viewModel != null) viewModel.IsUseNMapApplicationWithoutInstaller = false;
            TorbebexLogger.GetLogger.Debug("Method: CheckBoxEnableUseApplicationDirectly_OnUnchecked - Finished");
        }

        /// <summary>
        /// On tab change update TextBox content
        /// </summary>
        private void Grid_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            TorbebexLogger.GetLogger.Debug("Method: Grid_IsVisibleChanged - Started");
            // This writes tbAuthorName's current text into its bound source on every visibility
            // change, whether the grid is shown or hidden. Text typed in the box therefore reaches
            // the view model even if the binding has not yet pushed it.
            tbAuthorName.GetBindingExpression(TextBox.TextProperty).UpdateSource();

            // NewValue holds the new IsVisible value, so false means the grid has just been
            // hidden.
            if (!(bool)e.NewValue)
            {
                // Delete changed settings notify alert
                var viewModel = ((ScanningOptionsViewModel)DataContext);
                // The flag is reset only when it is currently set. The view model is left
                // unchanged when no settings were changed.
                if (viewModel.IsSettingsChanged)
                {
                    viewModel.IsSettingsChanged = false;
                }
            }
            TorbebexLogger.GetLogger.Debug("Method: Grid_IsVisibleChanged - Finished");
        }
    }
}
