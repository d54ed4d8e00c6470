/*
 * Modal picker that lists the Revit elements of a MappingVM and, when a row is double-clicked,
 * assigns that element to every targeted mapping pair before closing. One constructor takes a
 * single pair index and the other takes a list of them; both store the indexes the same way.
 */
using Autodesk.Revit.DB;
using PribeDex.Interop.StruXml.Revit;
using PribeDex.Interop.StruXml.Revit.ViewModels.Import;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Forms;
using MessageBox = System.Windows.MessageBox;

namespace PribeDex.Interop.StruXml.Revit.UI.Import
{
	public partial class SelectRevitElement : Window
	{
		// ===========================================================
		private MappingVM vm;
		/// <summary>
		/// Rows of vm.ElementMap to update; the single-index constructor wraps its index in a
		/// one-item list so the handler treats both cases alike.
		/// </summary>
		private List<int> pairIndexes;

		// =============================================================
		public SelectRevitElement(MappingVM vm, string title, int pairIndex)
		{
			InitializeComponent();

			this.vm = vm;
			this.DataContext = vm;
			this.Title = title;
			this.pairIndexes = new List<int>() { pairIndex };
		}

		// =============================================================
		public SelectRevitElement(MappingVM vm, string title, List<int> pairIndexes)
		{
			InitializeComponent();

			this.vm = vm;
			this.DataContext = vm;
			this.Title = title;
			this.pairIndexes = pairIndexes;
		}

		// =============================================================
		private void dataGrid1_MouseDoubleClick(object sender, System.Windows.Input.MouseButtonEventArgs e)
		{
			// The selected row indexes ElementsRevit, while each stored index addresses
			// ElementMap.
			var index = dataGrid1.SelectedIndex;
			// The if governs only the loop: when no row is selected (index -1) nothing is
			// assigned, but the window still closes.
			if(index >= 0)
			foreach (var i in pairIndexes)
			{
				vm.ElementMap[i].RevitElement = vm.ElementsRevit[index];
			}
			this.Close();
		}
	}
}
