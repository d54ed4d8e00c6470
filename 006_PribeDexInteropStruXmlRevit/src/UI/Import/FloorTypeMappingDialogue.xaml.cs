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
  /// Class for FloorTypeMappingDialogue
  /// </summary>
  public partial class FloorTypeMappingDialogue : Window
  {
    /// <summary>
    /// ViewModel for the main dialogue
    /// </summary>
    private ImportVM viewModel;

    /// <summary>
    /// Initializes a new instance of the <see cref="FloorTypeMappingDialogue"/> class
    /// </summary>
    public FloorTypeMappingDialogue()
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
      if(e.NewValue == null)
      {
        // When the DataContext is cleared, viewModel becomes null and the handlers would then fail
        // when they read it.
        this.viewModel = null;
        return;
      }
      // Any value that is not null and not an ImportVM is rejected, so the handlers below can use
      // viewModel without a type check.
      ImportVM wpfDataContext = e.NewValue as ImportVM;
      if(wpfDataContext == null)
      {
        throw new ArgumentException(String.Format("DataContext value must be of type '{0}'.", typeof(ViewModels.Import.ImportVM)));
      }
      this.viewModel = wpfDataContext;
    }

    /// <summary>
    /// for adding a floor type map
    /// </summary>
    /// <param name="sender">System object</param>
    /// <param name="e">Mouse click</param>
    private void floorTypeMapDataGrid_MouseDoubleClick(object sender, MouseButtonEventArgs e)
    {
      // A double click on an empty area or a header with no selection does nothing.
      if(this.floorTypeMapDataGrid.SelectedItem == null)
      {
        return;
      }
      // The row index is passed and not the item, so the index must match the order of
      // ImportFloorTypeMapping; sorting or filtering the grid would break this.
      int index = this.floorTypeMapDataGrid.SelectedIndex;
      SelectRevitElement choice = new SelectRevitElement(viewModel.ImportFloorTypeMapping, "Select Revit element", index);
      choice.ShowDialog();
      // ShowDialog blocks until the picker closes; the refresh is queued at Background priority so
      // the grid redraws the changed rows after the current input handling ends.
      floorTypeMapDataGrid.Dispatcher.BeginInvoke(
        new Action(() =>
        {
          floorTypeMapDataGrid.Items.Refresh();
        }),
        DispatcherPriority.Background);
    }

    /// <summary>
    /// for mass-selection of two or more elements
    /// </summary>
    /// <param name="sender">System object</param>
    /// <param name="e">Mouse click</param>
    private void FTM_MassSelection_Click(object sender, RoutedEventArgs e)
    {
      List<int> selectedRowIndices = new List<int>();
      // Collects the grid positions of all selected rows in ascending order; this costs rows times
      // selection, and an empty selection gives an empty list.
      for(int i = 0; i < this.floorTypeMapDataGrid.Items.Count; i++)
      {
        foreach(object obj in this.floorTypeMapDataGrid.SelectedItems)
        {
          // Reference comparison: if the same object appears in two rows, both indices are added
          // when it is selected.
          if(this.floorTypeMapDataGrid.Items[i] == obj)
          {
            selectedRowIndices.Add(i);
            break;
          }
        }
      }
      // The list overload of SelectRevitElement applies one choice to every row index collected
      // above.
      SelectRevitElement choice = new SelectRevitElement(viewModel.ImportFloorTypeMapping, "Select Revit element", selectedRowIndices);
      choice.ShowDialog();
      floorTypeMapDataGrid.Dispatcher.BeginInvoke(
        new Action(() =>
        {
          floorTypeMapDataGrid.Items.Refresh();
        }),
        DispatcherPriority.Background);
    }

    /// <summary>
    /// for adding a panel type map
    /// </summary>
    /// <param name="sender">System object</param>
    /// <param name="e">Mouse click</param>
    private void panelTypeMapDataGrid_MouseDoubleClick(object sender, MouseButtonEventArgs e)
    {
      if(this.panelTypeMapDataGrid.SelectedItem == null)
      {
        return;
      }
      // The index refers to ImportPanelTypeMapping and relies on the grid being shown unsorted.
      int index = this.panelTypeMapDataGrid.SelectedIndex;
      SelectRevitElement choice = new SelectRevitElement(viewModel.ImportPanelTypeMapping, "Select Revit element", index);
      choice.ShowDialog();
      panelTypeMapDataGrid.Dispatcher.BeginInvoke(
        new Action(() =>
        {
          panelTypeMapDataGrid.Items.Refresh();
        }),
        DispatcherPriority.Background);
    }

    /// <summary>
    /// for mass-selection of two or more elements
    /// </summary>
    /// <param name="sender">System object</param>
    /// <param name="e">Mouse click</param>
    private void PTM_MassSelection_Click(object sender, RoutedEventArgs e)
    {
      List<int> selectedRowIndices = new List<int>();
      // This builds the same ascending index list as the floor grid, here for the panel grid.
      for(int i = 0; i < this.panelTypeMapDataGrid.Items.Count; i++)
      {
        foreach(object obj in this.panelTypeMapDataGrid.SelectedItems)
        {
          if(this.panelTypeMapDataGrid.Items[i] == obj)
          {
            selectedRowIndices.Add(i);
            break;
          }
        }
      }
      SelectRevitElement choice = new SelectRevitElement(viewModel.ImportPanelTypeMapping, "Select Revit element", selectedRowIndices);
      choice.ShowDialog();
      panelTypeMapDataGrid.Dispatcher.BeginInvoke(
        new Action(() =>
        {
          panelTypeMapDataGrid.Items.Refresh();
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
      Close();
    }
  }
}
