/*
 * Lets the user decide, for each changed element held by an UpdateVM set as the DataContext, which
 * version to keep: Old, Local, Import or None. OnDataContextChanged caches the view model in a
 * field that the other handlers read, so the DataContext must be set before any button is used.
 * Buttons set SelectedVersion in bulk over ChangedDatas (conflicting entries only, or all of
 * them), over the grid's selected rows, or by the ordered rules in chooseDefaultAll_Click, and a
 * double-click picks a version by column. OK calls MakeResult and Cancel clears ValidResult, and
 * both then close the window.
 */
using System;
using System.Windows.Input;
using System.Windows;
using System.Windows.Controls;
using Autodesk.Revit.UI;
using PribeDex.Interop.StruXml.Revit.ViewModels.Import;

namespace PribeDex.Interop.StruXml.Revit.UI.Import
{
    /// <summary>
    /// Interaction logic for UpdateSelectionDialogue.xaml
    /// </summary>
    public partial class UpdateSelectionDialogue : Window
    {
        public UpdateSelectionDialogue()
        {
            InitializeComponent();

            // Subscribes so the cached viewModel field follows every later DataContext assignment.
            this.DataContextChanged += new DependencyPropertyChangedEventHandler(OnDataContextChanged);
        }

        /// <summary>
        /// Called when this window's DataContext has changed.
        /// </summary>
        private void OnDataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // A null DataContext clears the cache instead of throwing.
            if (e.NewValue == null)
            {
                viewModel = null;
                return;
            }

            // A non-null value of any other type fails with an ArgumentException rather than
            // leaving the previous view model cached.
            UpdateVM newVM = e.NewValue as UpdateVM;
            if (newVM == null)
            {
                throw new ArgumentException(string.Format("DataContext value must be of type '{0}'.", typeof(UpdateVM)));
            }

            viewModel = newVM;
        }

        private UpdateVM viewModel;

        #region Event handlers

        /// <summary>
        /// Sets Local only on entries whose Conflict flag is set, and non-conflicting entries keep
        /// their current choice; the next three handlers do the same with Import, Old and None.
        /// </summary>
        private void chooseLocalConflict_Click(object sender, RoutedEventArgs e)
        {
            foreach (UpdateElement uev in viewModel.ChangedDatas)
            {
                if (uev.Conflict)
                {
                    uev.SelectedVersion = UpdateVersionSelection.Local;
                }
            }
        }

        private void chooseImportConflict_Click(object sender, RoutedEventArgs e)
        {
            foreach (UpdateElement uev in viewModel.ChangedDatas)
            {
                if (uev.Conflict)
                {
                    uev.SelectedVersion = UpdateVersionSelection.Import;
                }
            }
        }


        private void chooseOriginalConflict_Click(object sender, RoutedEventArgs e)
        {
            foreach (UpdateElement uev in viewModel.ChangedDatas)
            {
                if (uev.Conflict)
                {
                    uev.SelectedVersion = UpdateVersionSelection.Old;
                }
            }
        }

        private void chooseNeitherConflict_Click(object sender, RoutedEventArgs e)
        {
            foreach (UpdateElement uev in viewModel.ChangedDatas)
            {
                if (uev.Conflict)
                {
                    uev.SelectedVersion = UpdateVersionSelection.None;
                }
            }
        }


        /// <summary>
        /// Acts on the grid's selected rows rather than on ChangedDatas; the cast assumes each row
        /// item is an UpdateElement, and an empty selection changes nothing. The next three
        /// handlers differ only in the version they set.
        /// </summary>
        private void chooseLocalSelected_Click(object sender, RoutedEventArgs e)
        {
            foreach (var item in conflictTableDataGrid.SelectedItems)
            {
                ((UpdateElement)item).SelectedVersion = UpdateVersionSelection.Local;
            }
        }

        private void chooseImportSelected_Click(object sender, RoutedEventArgs e)
        {
            foreach (var item in conflictTableDataGrid.SelectedItems)
            {
                ((UpdateElement)item).SelectedVersion = UpdateVersionSelection.Import;
            }
        }


        private void chooseOriginalSelected_Click(object sender, RoutedEventArgs e)
        {
            foreach (var item in conflictTableDataGrid.SelectedItems)
            {
                ((UpdateElement)item).SelectedVersion = UpdateVersionSelection.Old;
            }
        }

        private void chooseNeitherSelected_Click(object sender, RoutedEventArgs e)
        {
            foreach (var item in conflictTableDataGrid.SelectedItems)
            {
                ((UpdateElement)item).SelectedVersion = UpdateVersionSelection.None;
            }
        }

        /// <summary>
        /// Overwrites the choice on every entry, conflicting or not; the following three handlers
        /// do the same with Import, Old and None.
        /// </summary>
        private void chooseLocalAll_Click(object sender, RoutedEventArgs e)
        {
            foreach (UpdateElement uev in viewModel.ChangedDatas)
            {
                uev.SelectedVersion = UpdateVersionSelection.Local;
            }
        }

        private void chooseImportAll_Click(object sender, RoutedEventArgs e)
        {
            foreach (UpdateElement uev in viewModel.ChangedDatas)
            {
                uev.SelectedVersion = UpdateVersionSelection.Import;
            }
        }


        private void chooseOriginalAll_Click(object sender, RoutedEventArgs e)
        {
            foreach (UpdateElement uev in viewModel.ChangedDatas)
            {
                uev.SelectedVersion = UpdateVersionSelection.Old;
            }
        }

        private void chooseNeitherAll_Click(object sender, RoutedEventArgs e)
        {
            foreach (UpdateElement uev in viewModel.ChangedDatas)
            {
                uev.SelectedVersion = UpdateVersionSelection.None;
            }
        }


        /// <summary>
        /// Picks a version for each entry by rules tried in order, so the first matching branch
        /// wins.
        /// </summary>
        private void chooseDefaultAll_Click(object sender, RoutedEventArgs e)
        {

            foreach (UpdateElement uev in viewModel.ChangedDatas)
            {
                // An entry that did not exist in the old state keeps Local if it was created
                // locally, and otherwise takes Import.
                if (uev.EventOld == UpdateElement.NotExisted)
                {
                    if (uev.EventLocal == UpdateElement.Created)
                        uev.SelectedVersion = UpdateVersionSelection.Local;
                    else
                        uev.SelectedVersion = UpdateVersionSelection.Import;
                }
                else if (uev.EventLocal == UpdateElement.UnchangedExisted && uev.EventImport == UpdateElement.Removed)
                {
                    // Unchanged locally but removed on import keeps Old. This test must come
                    // before the broader branch for local not removed and import removed, which
                    // would otherwise select Local.
                    uev.SelectedVersion = UpdateVersionSelection.Old;
                }
                else if (uev.EventLocal == UpdateElement.Removed && uev.EventImport == UpdateElement.UnchangedExisted)
                {
                    uev.SelectedVersion = UpdateVersionSelection.Old;
                }
                else if (uev.EventLocal == UpdateElement.Removed && uev.EventImport == UpdateElement.Removed )
                {
                    // Removed on both sides resolves to Import.
                    uev.SelectedVersion = UpdateVersionSelection.Import;
                }
                else if (uev.EventLocal != UpdateElement.Removed && uev.EventImport == UpdateElement.Removed)
                {
                    // One side removed and the other not keeps the side that still has the
                    // element, e.g. edited locally and removed on import gives Local.
                    uev.SelectedVersion = UpdateVersionSelection.Local;
                }
                else if (uev.EventLocal == UpdateElement.Removed && uev.EventImport != UpdateElement.Removed)
                {
                    uev.SelectedVersion = UpdateVersionSelection.Import;
                }
                else if (uev.VersionLocal.LastChange > uev.VersionImport.LastChange)
                {
                    // With neither side removed, the newer LastChange wins, e.g. a later local
                    // change gives Local; equal timestamps fall through to Old.
                    uev.SelectedVersion = UpdateVersionSelection.Local;
                }
                else if (uev.VersionLocal.LastChange < uev.VersionImport.LastChange)
                {
                    uev.SelectedVersion = UpdateVersionSelection.Import;
                }
                else
                {
                    uev.SelectedVersion = UpdateVersionSelection.Old;
                }
            }
        }

        private void chooseResetUserSelection_Click(object sender, RoutedEventArgs e)
        {
            foreach (UpdateElement uev in viewModel.ChangedDatas)
            {
                // Hands each entry to its own CheckSelf; nothing here sets SelectedVersion
                // directly.
                uev.CheckSelf();
            }
        }

        private void btnOk_Click(object sender, RoutedEventArgs e)
        {
            // MakeResult runs before Close, so the view model holds its result by the time the
            // window closes.
            viewModel.MakeResult();
            this.Close();
        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            // Marks the result invalid, so the caller can tell Cancel apart from OK.
            viewModel.ValidResult = false;
            this.Close();
        }


        #endregion

        private void conflictTableDataGrid_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            var selection = (UpdateElement)this.conflictTableDataGrid.SelectedItem;
            // Returns when no row is selected or there is no current cell column.
            if (selection == null || this.conflictTableDataGrid.CurrentCell.Column == null)
                return;

            // DisplayIndex is the column's displayed position, so reordering columns changes which
            // version a cell maps to. Indexes 1, 2 and 3 map to Old, Local and Import, and any
            // other index leaves the choice unchanged.
            int column = this.conflictTableDataGrid.CurrentCell.Column.DisplayIndex;

            if (column == 1)
            {
                selection.SelectedVersion = UpdateVersionSelection.Old;
            }
            else if (column == 2)
            {
                selection.SelectedVersion = UpdateVersionSelection.Local;
            }
            else if (column == 3)
            {
                selection.SelectedVersion = UpdateVersionSelection.Import;
            }
        }
    }
}
