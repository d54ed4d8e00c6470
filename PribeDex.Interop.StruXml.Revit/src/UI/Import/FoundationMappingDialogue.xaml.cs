/*
 * Code-behind for a window that maps imported isolated, wall and slab foundation types to Revit
 * elements through the ImportVM found in its DataContext. For each grid, a row double-click opens
 * SelectRevitElement for one row and a mass-selection click opens it for all selected rows. Only
 * the slab grid has a create handler, which builds and maps Revit types inside a Revit
 * transaction. The isolated and wall mass-selection handlers gather row indexes with an inline
 * loop, and the slab handler uses GetSelectedDataGridIndexes. Every action ends by queuing a
 * refresh of the affected grid.
 */
using PribeDex.Interop.StruXml.Revit.ViewModels.Import;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Threading;

namespace PribeDex.Interop.StruXml.Revit.UI.Import
{
    /// <summary>
    /// Interaction logic for FoundationMappingDialogue.xaml
    /// </summary>
    public partial class FoundationMappingDialogue : Window
    {
        /// <summary>
        /// Cached typed DataContext; the handlers read all three foundation mappings and the Revit
        /// document from it.
        /// </summary>
        private ImportVM viewModel;

        public FoundationMappingDialogue()
        {
            InitializeComponent();
            DataContextChanged += this.OnDataContextChanged;
        }

        /// <summary>
        /// A null value clears the cache, an ImportVM is stored, and any other type throws
        /// ArgumentException.
        /// </summary>
        private void OnDataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (e.NewValue == null)
            {
                this.viewModel = null;
                return;
            }

            var viewModel = e.NewValue as ImportVM;
            if (viewModel == null)
            {
                throw new ArgumentException(string.Format("DataContext value must be of type '{0}'.", typeof(ImportVM)));
            }

            this.viewModel = viewModel;
        }

        #region UI Events
        private void isolatedFoundationTypeMapDataGrid_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // With no selected row the double-click opens nothing.
            if (isolatedFoundationTypeMapDataGrid.SelectedItem == null)
            {
                return;
            }
            int index = isolatedFoundationTypeMapDataGrid.SelectedIndex;

            var selectElementDialogue = new SelectRevitElement(viewModel.ImportIsolatedFoundationTypeMapping, "Select Revit element", index);
            selectElementDialogue.ShowDialog();
            // The refresh waits in the dispatcher queue at Background priority, so it runs after
            // ShowDialog has returned, and it re-reads the rows so that changed mappings appear.
            isolatedFoundationTypeMapDataGrid.Dispatcher.BeginInvoke(new Action(() => { isolatedFoundationTypeMapDataGrid.Items.Refresh(); }), DispatcherPriority.Background);
        }
        private void wallFoundationTypeMapDataGrid_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            if (wallFoundationTypeMapDataGrid.SelectedItem == null)
            {
                return;
            }
            int index = wallFoundationTypeMapDataGrid.SelectedIndex;

            // The wall foundation mapping gets the same single-row flow as the isolated grid.
            var selectElementDialogue = new SelectRevitElement(viewModel.ImportWallFoundationTypeMapping, "Select Revit element", index);
            selectElementDialogue.ShowDialog();
            wallFoundationTypeMapDataGrid.Dispatcher.BeginInvoke(new Action(() => { wallFoundationTypeMapDataGrid.Items.Refresh(); }), DispatcherPriority.Background);
        }

        private void slabFoundationTypeMapDataGrid_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            if (slabFoundationTypeMapDataGrid.SelectedItem == null)
            {
                return;
            }
            int index = slabFoundationTypeMapDataGrid.SelectedIndex;

            var selectElementDialogue = new SelectRevitElement(viewModel.ImportSlabFoundationTypeMapping, "Select Revit element", index);
            selectElementDialogue.ShowDialog();
            slabFoundationTypeMapDataGrid.Dispatcher.BeginInvoke(new Action(() => { slabFoundationTypeMapDataGrid.Items.Refresh(); }), DispatcherPriority.Background);
        }




        private void IFTM_MassSelection_Click(object sender, RoutedEventArgs e)
        {
            // Collects the positions of selected rows in grid order. For each row i the selected
            // items are scanned, and i is added on the first reference match before the scan
            // stops, so each index appears at most once. Example: with rows A, B, C and C then A
            // selected, the result is [0, 2].
            var selectedIndexes = new List<int>();

            for (int i = 0; i < isolatedFoundationTypeMapDataGrid.Items.Count; i++)
                foreach(var item in isolatedFoundationTypeMapDataGrid.SelectedItems)
                    if (isolatedFoundationTypeMapDataGrid.Items[i] == item)
                    {
                        selectedIndexes.Add(i);
                        break;
                    }

            // If nothing is selected, the list is empty and the dialogue still opens with it.
            var selectElementDialogue = new SelectRevitElement(viewModel.ImportIsolatedFoundationTypeMapping, "Select Revit element", selectedIndexes);
            selectElementDialogue.ShowDialog();
            isolatedFoundationTypeMapDataGrid.Dispatcher.BeginInvoke(new Action(() => { isolatedFoundationTypeMapDataGrid.Items.Refresh(); }), DispatcherPriority.Background);
        }

        private void WFTM_MassSelection_Click(object sender, RoutedEventArgs e)
        {
            // This uses the same index gathering as IFTM_MassSelection_Click, applied to the wall
            // foundation grid.
            var selectedIndexes = new List<int>();

            for (int i = 0; i < wallFoundationTypeMapDataGrid.Items.Count; i++)
                foreach (var item in wallFoundationTypeMapDataGrid.SelectedItems)
                    if (wallFoundationTypeMapDataGrid.Items[i] == item)
                    {
                        selectedIndexes.Add(i);
                        break;
                    }

            var selectElementDialogue = new SelectRevitElement(viewModel.ImportWallFoundationTypeMapping, "Select Revit element", selectedIndexes);
            selectElementDialogue.ShowDialog();
            wallFoundationTypeMapDataGrid.Dispatcher.BeginInvoke(new Action(() => { wallFoundationTypeMapDataGrid.Items.Refresh(); }), DispatcherPriority.Background);
        }


        private void SFTM_MassSelection_Click(object sender, RoutedEventArgs e)
        {
            // The slab grid gets its indexes from the shared extension method instead of an inline
            // loop.
            var selectedIndexes = slabFoundationTypeMapDataGrid.GetSelectedDataGridIndexes();

            var selectElementDialogue = new SelectRevitElement(viewModel.ImportSlabFoundationTypeMapping, "Select Revit element", selectedIndexes);
            selectElementDialogue.ShowDialog();
            slabFoundationTypeMapDataGrid.Dispatcher.BeginInvoke(new Action(() => { slabFoundationTypeMapDataGrid.Items.Refresh(); }), DispatcherPriority.Background);
        }

        private void SFTM_CreateFamily_Click(object sender, RoutedEventArgs e)
        {
            // Template loading and slab foundation type creation run between Start and Commit,
            // because Revit rejects model edits outside an open transaction.
            var t = new Autodesk.Revit.DB.Transaction(viewModel.Document);
            t.Start("Create Slab Foundation Types");

            var selectedIndexes = slabFoundationTypeMapDataGrid.GetSelectedDataGridIndexes();

            var familyCreator = viewModel.GetFamilyCreator(null);
            familyCreator.LoadFamilyTemplates();
            familyCreator.CreateAndMapSlabFoundationTypes(selectedIndexes);
            t.Commit();
            // The refresh is queued after Commit so the grid shows the newly mapped types.
            slabFoundationTypeMapDataGrid.Dispatcher.BeginInvoke(new Action(() => { slabFoundationTypeMapDataGrid.Items.Refresh(); }), DispatcherPriority.Background);
        }
        #endregion

        #region Button Click Events
        private void btnOk_Click(object sender, RoutedEventArgs e) => this.Close();
        #endregion
    }
}
