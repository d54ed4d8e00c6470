/*
 * Code-behind for a window with two grids, one for beam section pairs and one for column section
 * pairs. In each grid the user picks a Revit element for one row by double-click, or for all
 * selected rows by a button. The DataContext must be an ImportVM: the beam grid works on its
 * ImportBeamSectionMapping and the column grid on its ImportColumnSectionMapping. Each handler
 * opens a modal SelectRevitElement with the row indexes and, after it closes, queues a grid
 * refresh so the new elements show.
 */
using PribeDex.Interop.StruXml.Revit.ViewModels.Import;
using System;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;

namespace PribeDex.Interop.StruXml.Revit.UI.Import
{
    /// <summary>
    /// Interaction logic for SectionMappingDialogue.xaml
    /// </summary>
    public partial class SectionMappingDialogue : Window
    {
        private ImportVM viewModel;

        public SectionMappingDialogue()
        {
            InitializeComponent();
            this.DataContextChanged += OnDataContextChanged;
        }

        /// <summary>
        /// Keeps the ImportVM that the handlers read their mappings from; a null DataContext clears
        /// it and a value of any other type throws ArgumentException.
        /// </summary>
        private void OnDataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (e.NewValue == null)
            {
                viewModel = null;
                return;
            }

            ImportVM viewModel = e.NewValue as ImportVM;
            if (viewModel == null)
            {
                throw new ArgumentException(String.Format("DataContext value must be of type '{0}'.", typeof(ImportVM)));
            }

            this.viewModel = viewModel;
        }

        private void beamSectionMapDataGrid_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            if (beamSectionMapDataGrid.SelectedItem == null)
                return;

            // The row index doubles as the index into the beam mapping's element list, so grid
            // rows must stay in that list's order.
            int pairIndex = beamSectionMapDataGrid.SelectedIndex;
            SelectRevitElement selectRevitElement = new SelectRevitElement(viewModel.ImportBeamSectionMapping, "Select Revit element", pairIndex);
            // ShowDialog returns only after the picker closes, so the refresh below sees any
            // assignment it made.
            selectRevitElement.ShowDialog();

            //a bit hoaky to refresh the datagrid item
            beamSectionMapDataGrid.Dispatcher.BeginInvoke((Action)(() =>
            {
                beamSectionMapDataGrid.Items.Refresh();
            }), DispatcherPriority.Background);
        }

        private void columnSectionMapDataGrid_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            if (columnSectionMapDataGrid.SelectedItem == null)
                return;

            // Same flow as the beam grid but against the column mapping; using the beam mapping
            // here would change beam pairs instead.
            int pairIndex = columnSectionMapDataGrid.SelectedIndex;
            SelectRevitElement selectRevitElement = new SelectRevitElement(viewModel.ImportColumnSectionMapping, "Select Revit element", pairIndex);
            selectRevitElement.ShowDialog();

            //a bit hoaky to refresh the datagrid item
            columnSectionMapDataGrid.Dispatcher.BeginInvoke((Action)(() =>
            {
                columnSectionMapDataGrid.Items.Refresh();
            }), DispatcherPriority.Background);
        }

        private void BSM_MassSelection_Click(object sender, RoutedEventArgs e)
        {
            System.Collections.Generic.List<int> pairIndexes = new System.Collections.Generic.List<int>();
            // Gathers the indexes of selected rows in grid order by reference match. Selecting
            // rows 3 and 1 gives [1, 3]. No selection gives an empty list, so the picker then
            // changes nothing.
            for (int i = 0; i < beamSectionMapDataGrid.Items.Count; i++)
            {
                foreach (var item in beamSectionMapDataGrid.SelectedItems)
                {
                    if (beamSectionMapDataGrid.Items[i] == item)
                    {
                        pairIndexes.Add(i);
                        break;
                    }
                }
            }

            SelectRevitElement selectRevitElement = new SelectRevitElement(viewModel.ImportBeamSectionMapping, "Select Revit element", pairIndexes);
            selectRevitElement.ShowDialog();

            //a bit hoaky to refresh the datagrid item
            beamSectionMapDataGrid.Dispatcher.BeginInvoke((Action)(() =>
            {
                beamSectionMapDataGrid.Items.Refresh();
            }), DispatcherPriority.Background);
        }

        private void CSM_MassSelection_Click(object sender, RoutedEventArgs e)
        {
            System.Collections.Generic.List<int> pairIndexes = new System.Collections.Generic.List<int>();
            // Mirrors the beam loop for the column grid; these indexes refer to
            // ImportColumnSectionMapping, not to the beam list.
            for (int i = 0; i < columnSectionMapDataGrid.Items.Count; i++)
            {
                foreach (var item in columnSectionMapDataGrid.SelectedItems)
                {
                    if (columnSectionMapDataGrid.Items[i] == item)
                    {
                        pairIndexes.Add(i);
                        break;
                    }
                }
            }

            SelectRevitElement selectRevitElement = new SelectRevitElement(viewModel.ImportColumnSectionMapping, "Select Revit element", pairIndexes);
            selectRevitElement.ShowDialog();

            //a bit hoaky to refresh the datagrid item
            columnSectionMapDataGrid.Dispatcher.BeginInvoke((Action)(() =>
            {
                columnSectionMapDataGrid.Items.Refresh();
            }), DispatcherPriority.Background);
        }

        /// <summary>
        /// Only closes the window; the picker dialogs have already changed the mappings in place.
        /// </summary>
        private void btnOk_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
    }
}
