/*
 * Shows the wall type mapping of an ImportVM held as DataContext. Double-clicking a row, or the
 * mass-selection button, opens a modal SelectRevitElement window over
 * viewModel.ImportWallTypeMapping. That window gets one row index or a list of indexes. When it
 * closes, the grid is refreshed so the rows show the current mapping values.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;
using PribeDex.Interop.StruXml.Revit.Settings;
using PribeDex.Interop.StruXml.Revit.ViewModels.Import;
using System;
using PribeDex.Interop.StruXml.Revit.ViewModels.Import.Setting;
using Autodesk.Revit.DB;
using System.Windows.Controls;
using System.Windows.Threading;

namespace PribeDex.Interop.StruXml.Revit.UI.Import
{
    /// <summary>
    /// Interaction logic for WallTypeMappingDialogue.xaml
    /// </summary>
    public partial class WallTypeMappingDialogue : Window
    {
        /// <summary>
        /// Cached from DataContext; any DataContext other than an ImportVM or null throws.
        /// </summary>
        ImportVM viewModel;
        public WallTypeMappingDialogue()
        {
            InitializeComponent();
            
            DataContextChanged += OnDataContextChanged;
        }

        void OnDataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (e.NewValue == null)
            {
                viewModel = null;
                return;
            }
            ImportVM vm = e.NewValue as ImportVM;
            if (vm == null)
            {
                throw new ArgumentException(
                    string.Format("DataContext value must be of type '{0}'.",
                                  typeof(ImportVM)));
            }
            viewModel = vm;
        }

        #region user interaction

        private void wallTypeMapDataGrid_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            if (wallTypeMapDataGrid.SelectedItem == null) return;
            int index = wallTypeMapDataGrid.SelectedIndex;
            // SelectedIndex is the row's position in the grid's items and is passed as the mapping
            // index.
            SelectRevitElement window = new SelectRevitElement(viewModel.ImportWallTypeMapping, "Select Revit element", index);
            window.ShowDialog();
            // The refresh is queued at Background priority, so it runs after pending
            // higher-priority dispatcher work instead of inside this handler.
            wallTypeMapDataGrid.Dispatcher.BeginInvoke(new Action(() => { wallTypeMapDataGrid.Items.Refresh(); }), DispatcherPriority.Background);
        }

        private void WTM_MassSelection_Click(object sender, RoutedEventArgs e)
        {
            // Indexes are collected in grid order by comparing each row to each selected item by
            // reference. The work is rows times selected items, and an empty selection still opens
            // the window with an empty list.
            List<int> indexes = new List<int>();
            for (int index = 0; index < wallTypeMapDataGrid.Items.Count; index++)
            {
                foreach (object o in wallTypeMapDataGrid.SelectedItems)
                {
                    if (wallTypeMapDataGrid.Items[index] == o)
                    {
                        indexes.Add(index);
                        break;
                    }
                }
            }
            SelectRevitElement window = new SelectRevitElement(viewModel.ImportWallTypeMapping, "Select Revit element", indexes);
            window.ShowDialog();
            wallTypeMapDataGrid.Dispatcher.BeginInvoke(new Action(() => { wallTypeMapDataGrid.Items.Refresh(); }), DispatcherPriority.Background);
        }

        #endregion

        private void btnOk_Click(object sender, RoutedEventArgs e)
        {
            // Closes without setting any result on the view model.
            this.Close();
        }
    }
}
