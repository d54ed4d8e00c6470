using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using PribeDex.Interop.StruXml.Revit.ViewModels.Import;
using System.Windows.Input;
using System.Windows.Threading;

namespace PribeDex.Interop.StruXml.Revit.UI.Import
{
  /// <summary>
  /// Class for FoundationMappingDialogue
  /// </summary>
  public partial class FoundationMappingDialogue : Window
  {
    /// <summary>
    /// ViewModel for the main dialogue
    /// </summary>
    private ImportVM viewModel;

    /// <summary>
    /// Initializes a new instance of the <see cref="FoundationMappingDialogue"/> class
    /// </summary>
    public FoundationMappingDialogue()
    {
      InitializeComponent();
      this.DataContextChanged += OnDataContextChanged;
    }

    /// <summary>
    /// Called when [data context changed].
    /// </summary>
    /// <param name="sender">The sender.</param>
    /// <param name="e">The <see cref="System.Windows.DependencyPropertyChangedEventArgs" /> instance containing the event data.</param>
    /// <exception cref="System.ArgumentException">DataContext value must be of type '{0}'.</exception>
    private void OnDataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
    {
      // Clearing the DataContext leaves viewModel null, and any later row action would then throw.
      if(e.NewValue == null)
      {
        this.viewModel = null;
        return;
      }
      // Only ImportVM is accepted; the three foundation grids bind to its collections by name.
      ImportVM wpfDataContext = e.NewValue as ImportVM;
      if(wpfDataContext == null)
      {
        throw new ArgumentException(String.Format("DataContext value must be of type '{0}'.", typeof(ViewModels.Import.ImportVM)));
      }
      this.viewModel = wpfDataContext;
    }

    /// <summary>
    /// for adding a isolated foundation type map
    /// </summary>
    /// <param name="sender">System object</param>
    /// <param name="e">Mouse click</param>
    private void isolatedFoundationTypeMapDataGrid_MouseDoubleClick(object sender, MouseButtonEventArgs e)
    {
      // If no row is selected, the picker is not opened.
      if(this.isolatedFoundationTypeMapDataGrid.SelectedItem == null)
      {
        return;
      }
      // SelectedIndex is a position in the grid and is used as an index into
      // ImportIsolatedFoundationTypeMapping, so both must keep the same order.
      int index = this.isolatedFoundationTypeMapDataGrid.SelectedIndex;
      SelectRevitElement choice = new SelectRevitElement(viewModel.ImportIsolatedFoundationTypeMapping, "Select Revit element", index);
      choice.ShowDialog();
      // The refresh runs after the modal picker has closed, so values changed in place show
      // without a change notice.
      isolatedFoundationTypeMapDataGrid.Dispatcher.BeginInvoke(
        new Action(() =>
        {
          isolatedFoundationTypeMapDataGrid.Items.Refresh();
        }),
        DispatcherPriority.Background);
    }

    /// <summary>
    /// for adding a wall foundation type map
    /// </summary>
    /// <param name="sender">System object</param>
    /// <param name="e">Mouse click</param>
    private void wallFoundationTypeMapDataGrid_MouseDoubleClick(object sender, MouseButtonEventArgs e)
    {
      if(this.wallFoundationTypeMapDataGrid.SelectedItem == null)
      {
        return;
      }
      // This is the wall foundation grid; its index is read into ImportWallFoundationTypeMapping.
      int index = this.wallFoundationTypeMapDataGrid.SelectedIndex;
      SelectRevitElement choice = new SelectRevitElement(viewModel.ImportWallFoundationTypeMapping, "Select Revit element", index);
      choice.ShowDialog();
      wallFoundationTypeMapDataGrid.Dispatcher.BeginInvoke(
        new Action(() =>
        {
          wallFoundationTypeMapDataGrid.Items.Refresh();
        }),
        DispatcherPriority.Background);
    }

        /// <summary>
        /// for adding a slab foundation type map
        /// </summary>
        /// <param name="sender">System object</param>
        /// <param name="e">Mouse click</param>
        private void slabFoundationTypeMapDataGrid_MouseDoubleClick(object sender, MouseButtonEventArgs e)
    {
      if(this.slabFoundationTypeMapDataGrid.SelectedItem == null)
      {
        return;
      }
      // This is the slab foundation grid; its index is read into ImportSlabFoundationTypeMapping.
      int index = this.slabFoundationTypeMapDataGrid.SelectedIndex;
      SelectRevitElement choice = new SelectRevitElement(viewModel.ImportSlabFoundationTypeMapping, "Select Revit element", index);
      choice.ShowDialog();
      slabFoundationTypeMapDataGrid.Dispatcher.BeginInvoke(
        new Action(() =>
        {
          slabFoundationTypeMapDataGrid.Items.Refresh();
        }),
        DispatcherPriority.Background);
    }

    /// <summary>
    /// for mass-selection of two or more isolated foundations
    /// </summary>
    /// <param name="sender">System object</param>
    /// <param name="e">Mouse click</param>
    private void IFTM_MassSelection_Click(object sender, RoutedEventArgs e)
    {
      List<int> selectedRowIndices = new List<int>();
      // Selected rows are turned into ascending grid indices by identity; if nothing is selected,
      // the picker opens with an empty list.
      for(int i = 0; i < this.isolatedFoundationTypeMapDataGrid.Items.Count; i++)
      {
        foreach(object obj in this.isolatedFoundationTypeMapDataGrid.SelectedItems)
        {
          if(this.isolatedFoundationTypeMapDataGrid.Items[i] == obj)
          {
            selectedRowIndices.Add(i);
            break;
          }
        }
      }
      SelectRevitElement choice = new SelectRevitElement(viewModel.ImportIsolatedFoundationTypeMapping, "Select Revit element", selectedRowIndices);
      choice.ShowDialog();
      isolatedFoundationTypeMapDataGrid.Dispatcher.BeginInvoke(
        new Action(() =>
        {
          isolatedFoundationTypeMapDataGrid.Items.Refresh();
        }),
        DispatcherPriority.Background);
    }

    /// <summary>
    /// for mass-selection of two or more wall foundations
    /// </summary>
    /// <param name="sender">System object</param>
    /// <param name="e">Mouse click</param>
    private void WFTM_MassSelection_Click(object sender, RoutedEventArgs e)
    {
      List<int> selectedRowIndices = new List<int>();
      // This builds the same index list for wall foundations.
      for(int i = 0; i < this.wallFoundationTypeMapDataGrid.Items.Count; i++)
      {
        foreach(object obj in this.wallFoundationTypeMapDataGrid.SelectedItems)
        {
          if(this.wallFoundationTypeMapDataGrid.Items[i] == obj)
          {
            selectedRowIndices.Add(i);
            break;
          }
        }
      }
      SelectRevitElement choice = new SelectRevitElement(viewModel.ImportWallFoundationTypeMapping, "Select Revit element", selectedRowIndices);
      choice.ShowDialog();
      wallFoundationTypeMapDataGrid.Dispatcher.BeginInvoke(
        new Action(() =>
        {
          wallFoundationTypeMapDataGrid.Items.Refresh();
        }),
        DispatcherPriority.Background);
    }

    /// <summary>
    /// for mass-selection of two or more slab foundations
    /// </summary>
    /// <param name="sender">System object</param>
    /// <param name="e">Mouse click</param>
    private void SFTM_MassSelection_Click(object sender, RoutedEventArgs e)
    {
      List<int> selectedRowIndices = new List<int>();
      // This builds the same index list for slab foundations.
      for(int i = 0; i < this.slabFoundationTypeMapDataGrid.Items.Count; i++)
      {
        foreach(object obj in this.slabFoundationTypeMapDataGrid.SelectedItems)
        {
          if(this.slabFoundationTypeMapDataGrid.Items[i] == obj)
          {
            selectedRowIndices.Add(i);
            break;
          }
        }
      }
      SelectRevitElement choice = new SelectRevitElement(viewModel.ImportSlabFoundationTypeMapping, "Select Revit element", selectedRowIndices);
      choice.ShowDialog();
      slabFoundationTypeMapDataGrid.Dispatcher.BeginInvoke(
        new Action(() =>
        {
          slabFoundationTypeMapDataGrid.Items.Refresh();
        }),
        DispatcherPriority.Background);
    }

    /// <summary>
    /// Handles the Click event of the btnOk control.
    /// </summary>
    /// <param name="sender">The source of the event.</param>
    /// <param name="e">The <see cref="System.Windows.RoutedEventArgs"/> instance containing the event data.</param>
    private void btnOk_Click(object sender, RoutedEventArgs e)
    {
      this.Close();
    }
  }
}
