/*
 * Lets the user edit the material mapping of an ImportVM supplied as this window's DataContext. A
 * double-click on a row, or the mass selection button, opens a modal SelectRevitElement picker on
 * the selected rows of the mapping, and the grid is refreshed once the picker closes. The create
 * button runs the view model's family creator on the selected rows inside a Revit transaction.
 * Every handler reads the stored view model, so the DataContext must be set before the user
 * interacts with the window.
 */
using Autodesk.Revit.DB;
using PribeDex.Interop.StruXml.Revit.ViewModels.Import;
using System;
using System.Windows;
using System.Windows.Forms;
using MessageBox = System.Windows.MessageBox;

namespace PribeDex.Interop.StruXml.Revit.UI.Import
{
	public partial class MaterialMappingDialogue : Window
	{
		/// <summary>
		/// Assigned only in OnDataContextChanged; every handler dereferences it without a null
		/// check.
		/// </summary>
		private ImportVM viewModel;

		// =============================================================
		public MaterialMappingDialogue()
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
			// A non-null DataContext of any other type raises an exception instead of silently
			// leaving the view model null.
			if (viewModel == null) throw new ArgumentException(string.Format("DataContext value must be of type '{0}'.", typeof(ImportVM)));

			// use new value
			this.viewModel = viewModel;
		}

		// =============================================================
		private void materialMapDataGrid_MouseDoubleClick(object sender, System.Windows.Input.MouseButtonEventArgs e)
		{
			// A double-click with no row selected, such as on a header or empty space, does
			// nothing.
			if (materialMapDataGrid.SelectedItem == null) return;
			int index = materialMapDataGrid.SelectedIndex;
			// The grid's row index is passed on and later used directly as an index into the
			// mapping's ElementMap, so grid order must match that list.
			var selectRevitElement = new SelectRevitElement(viewModel.ImportMaterialMapping, "Select Revit element", index);
			selectRevitElement.ShowDialog();

			// The grid re-reads its rows so the element chosen in the picker is shown; the refresh
			// is queued at Background priority rather than run immediately.
			materialMapDataGrid.Dispatcher.BeginInvoke(
				new Action(() => { materialMapDataGrid.Items.Refresh(); }),
				System.Windows.Threading.DispatcherPriority.Background
			);
		}

		// =============================================================
		private void MM_MassSelection_Click(object sender, RoutedEventArgs e)
		{
			var indexes = materialMapDataGrid.GetSelectedDataGridIndexes();
			var selectRevitElement = new SelectRevitElement(viewModel.ImportMaterialMapping, "Select Revit element", indexes);
			selectRevitElement.ShowDialog();

			materialMapDataGrid.Dispatcher.BeginInvoke(
				new Action(() => { materialMapDataGrid.Items.Refresh(); }),
				System.Windows.Threading.DispatcherPriority.Background
			);
		}

		// =============================================================
		private void MM_CreateMaterial_Click(object sender, RoutedEventArgs e)
		{
			// Creating materials changes the Revit document, so the work is wrapped in a
			// transaction that is started first and committed only after creation finishes.
			var transaction = new Transaction(viewModel.Document);
			transaction.Start("Create Beam Symbols");

			var indexes = materialMapDataGrid.GetSelectedDataGridIndexes();

			var creator = viewModel.GetFamilyCreator(null);
			// Templates are loaded before CreateAndMapMaterials runs on the selected row indexes.
			creator.LoadFamilyTemplates();

			creator.CreateAndMapMaterials(indexes);

			transaction.Commit();

			materialMapDataGrid.Dispatcher.BeginInvoke(
				new Action(() => { materialMapDataGrid.Items.Refresh(); }),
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
