/*
 * Code-behind for a WPF user control that forwards a filter combo box selection to the view model
 * in its DataContext by passing the selected mapping entity's Id to UpdateAssetFilterList.
 */
using System.Windows.Controls;

using TORBEBEX.ApplicationLogger;
using TORBEBEX.LayoutRootModule.ViewModels;
using TORBEBEX.OptionsScanDetailsModule.ViewModels;
using ServiceStack.Text;

namespace TORBEBEX.OptionsScanDetailsModule.Views
{
    /// <summary>
    /// Interaction logic for ScanDetailsUserControl.xaml
    /// </summary>
    public partial class ScanDetailsUserControl : UserControl
    {
        public ScanDetailsUserControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Handle selection change in combobox and call update on Scan list
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ComboBoxFilter_OnSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            TorbebexLogger.GetLogger.Debug("Method: ComboBoxFilter_OnSelectionChanged - Started");
            // The direct cast turns a null DataContext into null, which the next check skips, but
            // throws InvalidCastException if the DataContext is another type.
            OptionsScanDetailsViewModel viewModel = (OptionsScanDetailsViewModel)this.DataContext;
            if (viewModel != null)
            {
                
                // The as cast yields null when the selection is cleared or the item is not a
                // MappingEntitty, and then no filter update happens.
                MappingEntitty mappingEntity = ComboBoxFilter.SelectedItem as MappingEntitty;
                if (mappingEntity != null)
                {
                    viewModel.UpdateAssetFilterList(mappingEntity.Id);
                }
                
            }

            TorbebexLogger.GetLogger.Debug("Method: ComboBoxFilter_OnSelectionChanged - Finished");
        }
    }
}
