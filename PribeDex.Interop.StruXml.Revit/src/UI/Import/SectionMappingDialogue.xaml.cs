/*
 * Lets the user edit the beam and column section mappings of an ImportVM supplied as this window's
 * DataContext, each shown in its own grid. For either grid, a double-click or a mass selection
 * button opens a modal SelectRevitElement picker for the selected rows of the matching mapping
 * (ImportBeamSectionMapping or ImportColumnSectionMapping), then refreshes that grid. The create
 * buttons run the view model's family creator on the selected rows inside a Revit transaction, for
 * beams or columns respectively. Every handler reads the stored view model, so the DataContext
 * must be set before the user interacts with the window.
 */
using Autodesk.Revit.DB;
using System;
using System.Windows;
using PribeDex.Interop.StruXml.Revit.ViewModels.Import;
using System.Windows.Forms;
using MessageBox = System.Windows.MessageBox;

namespace PribeDex.Interop.StruXml.Revit.UI.Import
{
	public partial class SectionMappingDialogue : Window
	{
		/// <summary>
		/// Assigned only in OnDataContextChanged; every handler below dereferences it without a
		/// null check.
		/// </summary>
		private ImportVM viewModel;

		// =============================================================
		public SectionMappingDialogue()
		{
			InitializeComponent();

			// associate OnDataContextChanged with the DataContextChanged event
			this.DataContextChanged += OnDataContextChanged;
		}

		// =============================================================
		private void OnDataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
		{
			// when the new value is null, return
			if (e.NewValue == null)
			{
				this.viewModel = null;
				return;
			}

			// when the new value is not null, check the type, must be ImportVM
			var viewModel = e.NewValue as ImportVM;
			// A non-null DataContext of any other type raises an exception instead of leaving the
			// view model null.
			if (viewModel == null) throw new ArgumentException(string.Format("DataContext value must be of type '{0}'.", typeof(ImportVM)));

			// use new value
			this.viewModel = viewModel;
		}

		// =============================================================
		private void beamSectionMapDataGrid_MouseDoubleClick(object sender, System.Windows.Input.MouseButtonEventArgs e)
		{
			// With no beam row selected the double-click is ignored.
			if (beamSectionMapDataGrid.SelectedItem == null) return;
			int index = beamSectionMapDataGrid.SelectedIndex;
			// The row index is used by the picker directly as an index into the beam mapping's
			// ElementMap, so grid order must match that list.
			var selectRevitElement = new SelectRevitElement(viewModel.ImportBeamSectionMapping, "Select Revit element", index);
			selectRevitElement.ShowDialog();

			// The grid re-reads its rows so the chosen element appears; the refresh is queued at
			// Background priority rather than run immediately.
			beamSectionMapDataGrid.Dispatcher.BeginInvoke(
				new Action(() => { beamSectionMapDataGrid.Items.Refresh(); }),
				System.Windows.Threading.DispatcherPriority.Background
			);
		}

		// =============================================================
		private void columnSectionMapDataGrid_MouseDoubleClick(object sender, System.Windows.Input.MouseButtonEventArgs e)
		{
			// With no column row selected the double-click is ignored.
			if (columnSectionMapDataGrid.SelectedItem == null) return;
			int index = columnSectionMapDataGrid.SelectedIndex;
			// Same as for beams, but the picker writes into the column mapping, so this grid's
			// rows must be ordered like its ElementMap.
			var selectRevitElement = new SelectRevitElement(viewModel.ImportColumnSectionMapping, "Select Revit element", index);
			selectRevitElement.ShowDialog();

			columnSectionMapDataGrid.Dispatcher.BeginInvoke(
				new Action(() => { columnSectionMapDataGrid.Items.Refresh(); }),
				System.Windows.Threading.DispatcherPriority.Background
			);
		}

		// =============================================================
		private void BSM_MassSelection_Click(object sender, RoutedEventArgs e)
		{
			// Every selected beam row is passed at once, so a single pick in the dialog is
			// assigned to all of them.
			var indexes = beamSectionMapDataGrid.GetSelectedDataGridIndexes();
			var selectRevitElement = new SelectRevitElement(viewModel.ImportBeamSectionMapping, "Select Revit element", indexes);
			selectRevitElement.ShowDialog();

			beamSectionMapDataGrid.Dispatcher.BeginInvoke(
				new Action(() => { beamSectionMapDataGrid.Items.Refresh(); }),
				System.Windows.Threading.DispatcherPriority.Background
			);
		}

		// =============================================================
		private void BSM_CreateFamily_Click(object sender, RoutedEventArgs e)
		{
			// Family creation changes the Revit document, so it is wrapped in a transaction that
			// is started before any work and committed afterwards.
			var transaction = new Transaction(viewModel.Document);
			transaction.Start("Create Beam Symbols");

			var indexes = beamSectionMapDataGrid.GetSelectedDataGridIndexes();

			var creator = viewModel.GetFamilyCreator(null);
			// Templates are loaded before CreateAndMapBeams runs on the selected beam rows.
			creator.LoadFamilyTemplates();

			creator.CreateAndMapBeams(indexes);

			transaction.Commit();

			// The refresh shows the newly created and mapped beam families in the grid.
			beamSectionMapDataGrid.Dispatcher.BeginInvoke(
				new Action(() => { beamSectionMapDataGrid.Items.Refresh(); }),
				System.Windows.Threading.DispatcherPriority.Background
			);
		}

		// =============================================================
		private void CSM_MassSelection_Click(object sender, RoutedEventArgs e)
		{
			// Every selected column row is passed at once, so a single pick applies to all of
			// them.
			var indexes = columnSectionMapDataGrid.GetSelectedDataGridIndexes();
			var selectRevitElement = new SelectRevitElement(viewModel.ImportColumnSectionMapping, "Select Revit element", indexes);
			selectRevitElement.ShowDialog();

			columnSectionMapDataGrid.Dispatcher.BeginInvoke(
				new Action(() => { columnSectionMapDataGrid.Items.Refresh(); }),
				System.Windows.Threading.DispatcherPriority.Background
			);
		}

		// =============================================================
		private void CSM_CreateFamily_Click(object sender, RoutedEventArgs e)
		{
			// Column creation likewise runs inside its own transaction, committed after all
			// selected rows are processed.
			var transaction = new Transaction(viewModel.Document);
			transaction.Start("Create Column Symbols");

			var indexes = columnSectionMapDataGrid.GetSelectedDataGridIndexes();

			var creator = viewModel.GetFamilyCreator(null);
			creator.LoadFamilyTemplates();

			// Templates are loaded just before this call, in the same order as for beams.
			creator.CreateAndMapColumns(indexes);

			transaction.Commit();

			// The refresh shows the newly created and mapped column families in the grid.
			columnSectionMapDataGrid.Dispatcher.BeginInvoke(
				new Action(() => { columnSectionMapDataGrid.Items.Refresh(); }),
				System.Windows.Threading.DispatcherPriority.Background
			);
		}

		// =============================================================
		private void btnOk_Click(object sender, RoutedEventArgs e)
		{
			// close the dialog when user clicks on the OK button
			Close();
		}
	}
}
