/*
 * Shows the wall type mapping held by an ImportVM DataContext and lets the user edit it. A
 * double-click on one row, or the mass-selection button for the selected rows, opens a modal
 * SelectRevitElement window over ImportWallTypeMapping. The create button builds and maps wall
 * types for the selected rows inside one Revit transaction. Each of these handlers refreshes the
 * grid afterwards, and OK only closes the window.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using Autodesk.Revit.UI;
using Autodesk.Revit.DB;
using PribeDex.Interop.StruXml.Revit.ViewModels.Import;

namespace PribeDex.Interop.StruXml.Revit.UI.Import
{
    /// <summary>
    /// Interaction logic for WallTypeMappingDialogue.xaml
    /// </summary>
    public partial class WallTypeMappingDialogue : Window
    {
        public WallTypeMappingDialogue()
        {
            InitializeComponent();

            this.DataContextChanged += new DependencyPropertyChangedEventHandler(OnDataContextChanged);
        }

        /// <summary>
        /// Called when this window's DataContext has changed.
        /// </summary>
        private void OnDataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (e.NewValue == null)
            {
                viewModel = null;
                return;
            }

            // A non-null value of another type throws an ArgumentException, while a null value has
            // already cleared viewModel above.
            ImportVM newVM = e.NewValue as ImportVM;
            if (newVM == null)
            {
                throw new ArgumentException(string.Format("DataContext value must be of type '{0}'.", typeof(ImportVM)));
            }

            viewModel = newVM;
        }

        private ImportVM viewModel;

        private void wallTypeMapDataGrid_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            if (wallTypeMapDataGrid.SelectedItem == null)
                return;

            // The selected row's index is passed, so SelectRevitElement works on that entry of
            // ImportWallTypeMapping.
            int index = this.wallTypeMapDataGrid.SelectedIndex;

            SelectRevitElement window = new SelectRevitElement(
                this.viewModel.ImportWallTypeMapping, 
                "Select Revit element", index);
            // ShowDialog blocks until the selection window closes, so the refresh below runs after
            // any change made there.
            window.ShowDialog();
            // Items.Refresh regenerates the grid's rows from its source; posting it at Background
            // priority defers it until the dispatcher has handled higher-priority work.
            wallTypeMapDataGrid.Dispatcher.BeginInvoke(
                System.Windows.Threading.DispatcherPriority.Background,
                new System.Action(delegate { wallTypeMapDataGrid.Items.Refresh(); }));
        }

        private void WTM_MassSelection_Click(object sender, RoutedEventArgs e)
        {
            List<int> selectedIndices = this.wallTypeMapDataGrid.GetSelectedDataGridIndexes();

            SelectRevitElement window = new SelectRevitElement(this.viewModel.ImportWallTypeMapping, 
                "Select Revit element", selectedIndices);
            window.ShowDialog();
            wallTypeMapDataGrid.Dispatcher.BeginInvoke(
                System.Windows.Threading.DispatcherPriority.Background,
                new System.Action(delegate { wallTypeMapDataGrid.Items.Refresh(); }));
        }


        private void WTM_CreateFamily_Click(object sender, RoutedEventArgs e)
        {
            // Revit requires an open transaction to modify the document. If an exception escapes
            // before Commit, disposing the started transaction rolls its changes back.
            using (Transaction transUnmappedFamilies = new Transaction(this.viewModel.Document))
            {
                transUnmappedFamilies.Start("Create Wall Types");

                List<int> selectedIndices = this.wallTypeMapDataGrid.GetSelectedDataGridIndexes();

                var creator = this.viewModel.GetFamilyCreator(null);
                // Templates are loaded before CreateAndMapWallTypes runs on the selected indices.
                creator.LoadFamilyTemplates();
                creator.CreateAndMapWallTypes(selectedIndices);

                transUnmappedFamilies.Commit();
            }
            wallTypeMapDataGrid.Dispatcher.BeginInvoke(
                System.Windows.Threading.DispatcherPriority.Background,
                new System.Action(delegate { wallTypeMapDataGrid.Items.Refresh(); }));
        }

        private void btnOk_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
    }
}
