/*
 * Lets the user choose, for each changed element in an UpdateVM's ChangedDatas, which version to
 * keep: Old, Local, Import or None. Each button sets SelectedVersion on one group of rows: those
 * marked Conflict, the rows selected in the grid, or all rows. One button instead applies a rule
 * that picks a version per row. Double-clicking a version cell picks that cell's version. The
 * handlers read the cached viewModel, so an UpdateVM must be set as DataContext before any button
 * is used. OK calls MakeResult and Cancel clears ValidResult; both then close the window.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using PribeDex.Interop.StruXml.Revit.ViewModels.Import;
using PribeDex.Interop.StruXml.Revit.SchemaData;
using PribeDex.Interop.StruXml.Revit.Settings;
using System.Collections.Generic;
using PribeDex.Interop.StruXml.Data;
using PribeDex.Interop.StruXml.Revit.ExtensibleStorage;

namespace PribeDex.Interop.StruXml.Revit.UI.Import
{
    /// <summary>
    /// Interaction logic for UpdateSelectionDialogue.xaml
    /// </summary>
    public partial class UpdateSelectionDialogue : Window
    {
        /// <summary>
        /// Cached from DataContext so handlers need no cast; null while DataContext is null.
        /// </summary>
        UpdateVM viewModel;

        public UpdateSelectionDialogue()
        {
            InitializeComponent();

            DataContextChanged += OnDataContextChanged;
        }

        void OnDataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Clearing DataContext drops the cached model instead of throwing.
            if (e.NewValue == null)
            {
                viewModel = null;
                return;
            }
            UpdateVM vm = e.NewValue as UpdateVM;
            if (vm == null)
            {
                // Any DataContext that is not an UpdateVM is rejected at once, so later clicks
                // cannot meet a wrong model type.
                throw new ArgumentException(
                    string.Format("DataContext value must be of type '{0}'.",
                                  typeof(UpdateVM)));
            }
            viewModel = vm;
        }

        /// <summary>
        /// The four Conflict handlers touch only rows whose Conflict is set; other rows keep their
        /// current choice.
        /// </summary>
        private void chooseLocalConflict_Click(object sender, RoutedEventArgs e)
        {
            foreach (UpdateElement item in viewModel.ChangedDatas)
            {
                if (item.Conflict)
                {
                    item.SelectedVersion = UpdateVersionSelection.Local;
                }
            }
        }

        private void chooseImportConflict_Click(object sender, RoutedEventArgs e)
        {
            foreach (UpdateElement item in viewModel.ChangedDatas)
            {
                if (item.Conflict)
                {
                    item.SelectedVersion = UpdateVersionSelection.Import;
                }
            }
        }

        private void chooseOriginalConflict_Click(object sender, RoutedEventArgs e)
        {
            foreach (UpdateElement item in viewModel.ChangedDatas)
            {
                if (item.Conflict)
                {
                    item.SelectedVersion = UpdateVersionSelection.Old;
                }
            }
        }

        private void chooseNeitherConflict_Click(object sender, RoutedEventArgs e)
        {
            foreach (UpdateElement item in viewModel.ChangedDatas)
            {
                if (item.Conflict)
                {
                    item.SelectedVersion = UpdateVersionSelection.None;
                }
            }
        }

        /// <summary>
        /// The four Selected handlers cast each grid selection to UpdateElement, so every selected
        /// row must be one. With nothing selected they change nothing.
        /// </summary>
        private void chooseLocalSelected_Click(object sender, RoutedEventArgs e)
        {
            System.Collections.IList selected = conflictTableDataGrid.SelectedItems;
            foreach (UpdateElement item in selected)
            {
                item.SelectedVersion = UpdateVersionSelection.Local;
            }
        }

        private void chooseImportSelected_Click(object sender, RoutedEventArgs e)
        {
            System.Collections.IList selected = conflictTableDataGrid.SelectedItems;
            foreach (UpdateElement item in selected)
            {
                item.SelectedVersion = UpdateVersionSelection.Import;
            }
        }

        private void chooseOriginalSelected_Click(object sender, RoutedEventArgs e)
        {
            System.Collections.IList selected = conflictTableDataGrid.SelectedItems;
            foreach (UpdateElement item in selected)
            {
                item.SelectedVersion = UpdateVersionSelection.Old;
            }
        }

        private void chooseNeitherSelected_Click(object sender, RoutedEventArgs e)
        {
            System.Collections.IList selected = conflictTableDataGrid.SelectedItems;
            foreach (UpdateElement item in selected)
            {
                item.SelectedVersion = UpdateVersionSelection.None;
            }
        }

        /// <summary>
        /// The four All handlers overwrite every row, conflicting or not.
        /// </summary>
        private void chooseLocalAll_Click(object sender, RoutedEventArgs e)
        {
            foreach (UpdateElement item in viewModel.ChangedDatas)
            {
                item.SelectedVersion = UpdateVersionSelection.Local;
            }
        }

        private void chooseImportAll_Click(object sender, RoutedEventArgs e)
        {
            foreach (UpdateElement item in viewModel.ChangedDatas)
            {
                item.SelectedVersion = UpdateVersionSelection.Import;
            }
        }

        private void chooseOriginalAll_Click(object sender, RoutedEventArgs e)
        {
            foreach (UpdateElement item in viewModel.ChangedDatas)
            {
                item.SelectedVersion = UpdateVersionSelection.Old;
            }
        }

        private void chooseNeitherAll_Click(object sender, RoutedEventArgs e)
        {
            foreach (UpdateElement item in viewModel.ChangedDatas)
            {
                item.SelectedVersion = UpdateVersionSelection.None;
            }
        }

        /// <summary>
        /// Picks a version per row from how the row changed on each side, and falls back to
        /// LastChange only when neither side removed it.
        /// </summary>
        private void chooseDefaultAll_Click(object sender, RoutedEventArgs e)
        {
            foreach (UpdateElement item in viewModel.ChangedDatas)
            {
                if (item.EventOld == UpdateElement.NotExisted)
                {
                    // No old version exists. A locally created row keeps Local and any other row
                    // takes Import.
                    if (item.EventLocal == UpdateElement.Created)
                        item.SelectedVersion = UpdateVersionSelection.Local;
                    else
                        item.SelectedVersion = UpdateVersionSelection.Import;
                }
                else if (item.EventLocal == UpdateElement.UnchangedExisted && item.EventImport == UpdateElement.Removed)
                {
                    // Kept only locally while the import removed it, so the original stays. This
                    // test must come before the broader "import removed" case below, which would
                    // otherwise choose Local.
                    item.SelectedVersion = UpdateVersionSelection.Old;
                }
                else if (item.EventLocal == UpdateElement.Removed && item.EventImport == UpdateElement.UnchangedExisted)
                {
                    // Mirror case: removed locally and unchanged in the import restores the
                    // original.
                    item.SelectedVersion = UpdateVersionSelection.Old;
                }
                else if (item.EventLocal == UpdateElement.Removed && item.EventImport == UpdateElement.Removed)
                {
                    // Both sides removed it, so Import, which also carries the removal, is taken.
                    item.SelectedVersion = UpdateVersionSelection.Import;
                }
                else if (item.EventLocal != UpdateElement.Removed && item.EventImport == UpdateElement.Removed)
                {
                    // Changed locally while removed by the import: the local change wins.
                    item.SelectedVersion = UpdateVersionSelection.Local;
                }
                else if (item.EventLocal == UpdateElement.Removed && item.EventImport != UpdateElement.Removed)
                {
                    // Removed locally but still present in the import: the import wins.
                    item.SelectedVersion = UpdateVersionSelection.Import;
                }
                else if (item.VersionLocal.LastChange > item.VersionImport.LastChange)
                {
                    // Both sides still hold it, so the newer LastChange wins. For example, a local
                    // LastChange later than the import's gives Local.
                    item.SelectedVersion = UpdateVersionSelection.Local;
                }
                else if (item.VersionLocal.LastChange < item.VersionImport.LastChange)
                {
                    item.SelectedVersion = UpdateVersionSelection.Import;
                }
                else
                {
                    item.SelectedVersion = UpdateVersionSelection.Old; // default user selection
                }
            }
        }

        /// <summary>
        /// Hands each row back to its own CheckSelf instead of setting a version here.
        /// </summary>
        private void chooseResetUserSelection_Click(object sender, RoutedEventArgs e)
        {
            foreach (UpdateElement item in viewModel.ChangedDatas)
            {
                item.CheckSelf();
            }
        }

        private void btnOk_Click(object sender, RoutedEventArgs e)
        {
            // Builds the result from the current selections before the window goes away.
            viewModel.MakeResult();
            Close();
        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            // Marks the result invalid so the caller can skip applying any choice.
            viewModel.ValidResult = false;
            Close();
        }

        private void conflictTableDataGrid_MouseDoubleClick(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            UpdateElement el = (UpdateElement)conflictTableDataGrid.SelectedItem;
            // Returns when no row is selected or there is no current column.
            if (el == null || conflictTableDataGrid.CurrentCell.Column == null) return;
            // DisplayIndex is the column's on-screen position, so reordering the columns changes
            // which version a double-click picks.
            int column = conflictTableDataGrid.CurrentCell.Column.DisplayIndex;
            switch (column)
            {
                // Position 1 picks Old, 2 picks Local and 3 picks Import. Position 0 and any other
                // position leave the row as it is.
                case 1:
                    el.SelectedVersion = UpdateVersionSelection.Old;
                    break;
                case 2:
                    el.SelectedVersion = UpdateVersionSelection.Local;
                    break;
                case 3:
                    el.SelectedVersion = UpdateVersionSelection.Import;
                    break;
                default:
                    break;
            }
        }
    }
}
