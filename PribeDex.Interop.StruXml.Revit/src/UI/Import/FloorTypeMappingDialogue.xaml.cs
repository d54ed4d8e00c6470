/*
 * Code-behind for a window where the user maps imported floor types and panel types to Revit
 * elements, using the ImportVM taken from its DataContext. Each of the two grids has three
 * actions. A row double-click opens SelectRevitElement for that one row, a mass-selection click
 * opens it for every selected row, and a create click builds and maps Revit types for the selected
 * rows inside a Revit transaction. Each action ends by queuing a refresh of its grid so that
 * changed mappings show up.
 */
using PribeDex.Interop.StruXml.Revit.ViewModels.Import;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;

namespace PribeDex.Interop.StruXml.Revit.UI.Import
{
    /// <summary>
    /// Interaction logic for FloorTypeMappingDialogue.xaml
    /// </summary>
    public partial class FloorTypeMappingDialogue : Window
    {
        /// <summary>
        /// Typed copy of the DataContext, kept current by OnDataContextChanged; every handler reads
        /// the mappings and the Revit document through it, so DataContext must be set before the
        /// user acts.
        /// </summary>
        private ImportVM viewModel;

        public FloorTypeMappingDialogue()
        {
            InitializeComponent();
            DataContextChanged += this.OnDataContextChanged;
        }

        private void OnDataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Clearing DataContext drops the cached view model instead of failing.
            if (e.NewValue == null)
            {
                this.viewModel = null;
                return;
            }

            var viewModel = e.NewValue as ImportVM;
            // A non-null value of any other type throws rather than leaving the cache null.
            if (viewModel == null)
            {
                throw new ArgumentException(string.Format("DataContext value must be of type '{0}'.", typeof(ImportVM)));
            }

            this.viewModel = viewModel;
        }

        private void floorTypeMapDataGrid_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // A double-click with no selected row does nothing.
            if (floorTypeMapDataGrid.SelectedItem == null)
            {
                return;
            }
            int index = floorTypeMapDataGrid.SelectedIndex;

            var selectElementDialogue = new SelectRevitElement(viewModel.ImportFloorTypeMapping, "Select Revit element", index);
            // ShowDialog is modal, so the refresh below is queued only after the selection
            // dialogue has closed.
            selectElementDialogue.ShowDialog();
            // Items.Refresh re-reads every row so that mapping values changed in the dialogue
            // appear; Background priority makes it wait until higher-priority dispatcher work is
            // done.
            floorTypeMapDataGrid.Dispatcher.BeginInvoke(new Action(() => { floorTypeMapDataGrid.Items.Refresh(); }), DispatcherPriority.Background);
        }

        private void FTM_MassSelection_Click(object sender, RoutedEventArgs e)
        {
            var selectedIndexes = floorTypeMapDataGrid.GetSelectedDataGridIndexes();

            var selectElementDialogue = new SelectRevitElement(viewModel.ImportFloorTypeMapping, "Select Revit element", selectedIndexes);
            selectElementDialogue.ShowDialog();
            floorTypeMapDataGrid.Dispatcher.BeginInvoke(new Action(() => { floorTypeMapDataGrid.Items.Refresh(); }), DispatcherPriority.Background);
        }

        private void FTM_CreateFamily_Click(object sender, RoutedEventArgs e)
        {
            // Revit accepts model changes only inside a started transaction, so template loading
            // and type creation sit between Start and Commit.
            var t = new Autodesk.Revit.DB.Transaction(viewModel.Document);
            t.Start("Create Plane - Floor Types");

            var selectedIndexes = floorTypeMapDataGrid.GetSelectedDataGridIndexes();

            var familyCreator = viewModel.GetFamilyCreator(null);
            familyCreator.LoadFamilyTemplates();
            familyCreator.CreateAndMapFloorTypes(selectedIndexes);
            t.Commit();
            floorTypeMapDataGrid.Dispatcher.BeginInvoke(new Action(() => { floorTypeMapDataGrid.Items.Refresh(); }), DispatcherPriority.Background);
        }


        #region Panels

        /// <summary>
        /// The panel grid repeats the single-row, mass-selection and create flow of the floor grid,
        /// against the panel type mapping.
        /// </summary>
        private void panelTypeMapDataGrid_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            if (panelTypeMapDataGrid.SelectedItem == null)
            {
                return;
            }
            int index = panelTypeMapDataGrid.SelectedIndex;

            var selectElementDialogue = new SelectRevitElement(viewModel.ImportPanelTypeMapping, "Select Revit element", index);
            selectElementDialogue.ShowDialog();
            panelTypeMapDataGrid.Dispatcher.BeginInvoke(new Action(() => { panelTypeMapDataGrid.Items.Refresh(); }), DispatcherPriority.Background);
        }

        private void PTM_MassSelection_Click(object sender, RoutedEventArgs e)
        {
            var selectedIndexes = panelTypeMapDataGrid.GetSelectedDataGridIndexes();

            var selectElementDialogue = new SelectRevitElement(viewModel.ImportPanelTypeMapping, "Select Revit element", selectedIndexes);
            selectElementDialogue.ShowDialog();
            panelTypeMapDataGrid.Dispatcher.BeginInvoke(new Action(() => { panelTypeMapDataGrid.Items.Refresh(); }), DispatcherPriority.Background);
        }

        private void PTM_CreateFamily_Click(object sender, RoutedEventArgs e)
        {
            var t = new Autodesk.Revit.DB.Transaction(viewModel.Document);
            t.Start("Create Panel - Floor Types");

            var selectedIndexes = panelTypeMapDataGrid.GetSelectedDataGridIndexes();

            var familyCreator = viewModel.GetFamilyCreator(null);
            familyCreator.LoadFamilyTemplates();
            familyCreator.CreateAndMapPanelTypes(selectedIndexes);
            t.Commit();
            panelTypeMapDataGrid.Dispatcher.BeginInvoke(new Action(() => { panelTypeMapDataGrid.Items.Refresh(); }), DispatcherPriority.Background);
        }
        #endregion

        #region Button Click Events
        /// <summary>
        /// OK closes the window without further work on the grids.
        /// </summary>
        private void btnOk_Click(object sender, RoutedEventArgs e) => this.Close();
        #endregion
    }
}
