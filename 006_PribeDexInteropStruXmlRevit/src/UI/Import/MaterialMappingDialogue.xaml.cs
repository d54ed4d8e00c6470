/*
 * Code-behind for a window that shows material mapping pairs in a grid and lets the user pick a
 * Revit element for one row or for several rows. The window's DataContext must be an ImportVM. Its
 * ImportMaterialMapping is handed to a modal SelectRevitElement dialog along with the row indexes.
 * After that dialog closes, the grid is refreshed so that changed rows show their new element.
 */
using PribeDex.Interop.StruXml.Revit.ViewModels.Import;
using System;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;

namespace PribeDex.Interop.StruXml.Revit.UI.Import
{
    /// <summary>
    /// Interaction logic for MaterialMappingDialogue.xaml
    /// </summary>
    public partial class MaterialMappingDialogue : Window
    {
        private ImportVM viewModel;

        public MaterialMappingDialogue()
        {
            InitializeComponent();
            this.DataContextChanged += OnDataContextChanged;
        }

        /// <summary>
        /// Caches the DataContext as an ImportVM for the click handlers; a null value clears the
        /// cache and any other type throws ArgumentException.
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

        private void materialMapDataGrid_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            if (materialMapDataGrid.SelectedItem == null)
                return;

            // The selected row index is passed on as the position of the pair to change in the
            // mapping's element list.
            int pairIndex = materialMapDataGrid.SelectedIndex;
            SelectRevitElement selectRevitElement = new SelectRevitElement(viewModel.ImportMaterialMapping, "Select Revit element", pairIndex);
            // ShowDialog blocks until the picker closes, so the refresh queued below runs only
            // after any assignment has been made.
            selectRevitElement.ShowDialog();

            //a bit hoaky to refresh the datagrid item
            materialMapDataGrid.Dispatcher.BeginInvoke((Action)(() =>
            {
                materialMapDataGrid.Items.Refresh();
            }), DispatcherPriority.Background);
        }

        private void MM_MassSelection_Click(object sender, RoutedEventArgs e)
        {
            System.Collections.Generic.List<int> pairIndexes = new System.Collections.Generic.List<int>();
            // Collects the indexes of selected rows in grid order, matching items by reference;
            // rows 0 and 2 selected in a three-row grid give [0, 2], and an empty selection gives
            // an empty list.
            for (int i = 0; i < materialMapDataGrid.Items.Count; i++)
            {
                foreach (var item in materialMapDataGrid.SelectedItems)
                {
                    if (materialMapDataGrid.Items[i] == item)
                    {
                        pairIndexes.Add(i);
                        break;
                    }
                }
            }

            SelectRevitElement selectRevitElement = new SelectRevitElement(viewModel.ImportMaterialMapping, "Select Revit element", pairIndexes);
            selectRevitElement.ShowDialog();

            //a bit hoaky to refresh the datagrid item
            materialMapDataGrid.Dispatcher.BeginInvoke((Action)(() =>
            {
                materialMapDataGrid.Items.Refresh();
            }), DispatcherPriority.Background);
        }

        private void btnOk_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
    }
}
