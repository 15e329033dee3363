/*
 * Code-behind for three editable grids (Active Directory domains, OU filters and workgroups) that
 * keeps each grid in step with the ScanningMethodsViewModel held in DataContext. For each grid,
 * losing focus sends every row to the matching view-model update command. Checking or unchecking
 * an item re-raises LostFocus on the grid so the same sync runs. A remove handler drops the
 * selected row from the view model's list and refreshes the grid's default collection view.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using TORBEBEX.OptionsScanningMethodsModule.Services;
using TORBEBEX.OptionsScanningMethodsModule.ViewModels;

namespace TORBEBEX.OptionsScanningMethodsModule.Views
{
    public partial class ScanningMethodsUserControl
    {
        public ScanningMethodsUserControl() {
            InitializeComponent();
        }

        /// <summary>
        /// Sends every row, not just the edited one, to the update command; null rows are skipped.
        /// If DataContext is null the loop still runs but sends nothing, and the hard cast throws
        /// if DataContext holds another type.
        /// </summary>
        private void DataGridActiveDirectoryDomain_OnLostFocus(object sender, RoutedEventArgs e) {
            var viewModel = (ScanningMethodsViewModel) DataContext;
            foreach (ActiveDirectoryInformation row in dataGridActiveDirectoryDomain.ItemsSource)
                if (row != null && viewModel != null) viewModel.ActiveDirectoryDomainUpdateRowCommand(row);
        }

        /// <summary>
        /// Raising LostFocus on the grid itself reuses the full-grid sync, so a checkbox toggle is
        /// pushed at once without the grid losing focus.
        /// </summary>
        private void OnChecked_DataGridActiveDirectoryDomainItem(object sender, RoutedEventArgs e) {
            dataGridActiveDirectoryDomain.RaiseEvent(new RoutedEventArgs(LostFocusEvent));
        }

        private void OnUnchecked_DataGridActiveDirectoryDomainItem(object sender, RoutedEventArgs e) {
            dataGridActiveDirectoryDomain.RaiseEvent(new RoutedEventArgs(LostFocusEvent));
        }

        /// <summary>
        /// Removal needs the selected row's Id to be zero, compared as a boxed long, and the row to
        /// still be in the view model's list; any other Id leaves the row untouched.
        /// </summary>
        private void ActiveDirectoryDomainRemoveItem_OnClick(object sender, RoutedEventArgs e) {
            var selectedRow = dataGridActiveDirectoryDomain.SelectedItem as ActiveDirectoryInformation;
            if (selectedRow == null || !Equals(selectedRow.Id, 0L)) return;

            var viewModel = (ScanningMethodsViewModel) DataContext;
            if (viewModel == null || !viewModel.ActiveDirectoryDomainList.Contains(selectedRow)) return;

            viewModel.ActiveDirectoryDomainList.Remove(selectedRow);
            // Refreshing the default view makes the grid re-read the list after the removal.
            CollectionViewSource.GetDefaultView(viewModel.ActiveDirectoryDomainList).Refresh();
        }

        /// <summary>
        /// Same row-by-row sync as the domain grid, but feeding the OU-filter update command.
        /// </summary>
        private void DataGridActiveDirectoryOuFilter_OnLostFocus(object sender, RoutedEventArgs e) {
            var viewModel = (ScanningMethodsViewModel) DataContext;
            foreach (ActiveDirectoryOuFilter row in dataGridActiveDirectoryOuFilter.ItemsSource)
                if (row != null && viewModel != null)
                    viewModel.ActiveDirectoryDomainUpdateOuFilterRowCommand(row);
        }

        private void OnChecked_DataGridActiveDirectoryOuFilterItem(object sender, RoutedEventArgs e) {
            dataGridActiveDirectoryOuFilter.RaiseEvent(new RoutedEventArgs(LostFocusEvent));
        }

        private void OnUnchecked_DataGridActiveDirectoryOuFilterItem(object sender, RoutedEventArgs e) {
            dataGridActiveDirectoryOuFilter.RaiseEvent(new RoutedEventArgs(LostFocusEvent));
        }

        /// <summary>
        /// Same zero-Id rule and removal steps as the domain grid, applied to the OU-filter list.
        /// </summary>
        private void ActiveDirectoryDomainOuFilterRemoveItem_OnClick(object sender, RoutedEventArgs e) {
            var selectedRow = dataGridActiveDirectoryOuFilter.SelectedItem as ActiveDirectoryOuFilter;
            if (selectedRow == null || !Equals(selectedRow.Id, 0L)) return;

            var viewModel = (ScanningMethodsViewModel) DataContext;
            if (viewModel == null || !viewModel.ActiveDirectoryOuFilterList.Contains(selectedRow)) return;

            viewModel.ActiveDirectoryOuFilterList.Remove(selectedRow);
            CollectionViewSource.GetDefaultView(viewModel.ActiveDirectoryOuFilterList).Refresh();
        }

        private void DataGridWorkgroup_OnLostFocus(object sender, RoutedEventArgs e) {
            var viewModel = (ScanningMethodsViewModel) DataContext;
            foreach (Workgroup row in dataGridWorkgroup.ItemsSource)
                if (row != null && viewModel != null) viewModel.WorkgroupUpdateRowCommand(row);
        }

        private void OnChecked_DataGridWorkgroupItem(object sender, RoutedEventArgs e) {
            dataGridWorkgroup.RaiseEvent(new RoutedEventArgs(LostFocusEvent));
        }

        private void OnUnchecked_DataGridWorkgroupItem(object sender, RoutedEventArgs e) {
            dataGridWorkgroup.RaiseEvent(new RoutedEventArgs(LostFocusEvent));
        }

        /// <summary>
        /// Same zero-Id rule and removal steps, applied to the workgroup list.
        /// </summary>
        private void DataGridWorkgroupnRemoveItem_OnClick(object sender, RoutedEventArgs e) {
            var selectedRow = dataGridWorkgroup.SelectedItem as Workgroup;
            if (selectedRow == null || !Equals(selectedRow.Id, 0L)) return;

            var viewModel = (ScanningMethodsViewModel) DataContext;
            if (viewModel == null || !viewModel.WorkgroupList.Contains(selectedRow)) return;

            viewModel.WorkgroupList.Remove(selectedRow);
            CollectionViewSource.GetDefaultView(viewModel.WorkgroupList).Refresh();
        }
    }
}
