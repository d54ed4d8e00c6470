/*
 * Backs a list of analytical rows, each a name and Revit element id sharing this view model's
 * UIDocument, and acts on them in the document: bringing one element into view and selecting it,
 * or showing, selecting and temporarily isolating a set in the active view.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections.ObjectModel;
using Autodesk.Revit.UI;
using Autodesk.Revit.DB;

namespace PribeDex.Interop.StruXml.Revit.ViewModels
{
    public class AnalyticalModelVM
	{
		public ObservableCollection<AnalyticalObjectData> Rows { get; set; }

		public UIDocument UIdoc { get; set; }

		public bool StructuredOnly { get; set; }

		public AnalyticalModelVM(UIDocument uIdoc)
		{
			Rows = new ObservableCollection<AnalyticalObjectData>();

			this.UIdoc = uIdoc;

			StructuredOnly = false;
		}

		/// <summary>
		/// Brings the element into view, then replaces the whole current selection with just this
		/// element.
		/// </summary>
		public void Focus(ElementId id)
		{
			UIdoc.ShowElements(id);

			var selectedIds = UIdoc.Selection.GetElementIds();

            selectedIds.Clear();

			selectedIds.Add(id);

			UIdoc.Selection.SetElementIds(selectedIds);
		}

		public void AddRow(string _name, ElementId _id)
		{
			Rows.Add(new AnalyticalObjectData(_name, _id, UIdoc));
		}

		public void Isolate(List<AnalyticalObjectData> data)
		{
			// An empty list returns before any transaction is opened.
			if (data.Count == 0)
				return;

			var transaction = new Transaction(UIdoc.Document);

			transaction.Start("Isolate");

			try
			{
				List<ElementId> toIsolate = data.Select(x => x.Id).ToList();

				UIdoc.ShowElements(toIsolate);
				
				var selection = UIdoc.Selection.GetElementIds();

                selection.Clear();

                foreach (var id in toIsolate)
				{
					selection.Add(id);
				}

				UIdoc.Selection.SetElementIds(selection);

				UIdoc.ActiveView.IsolateElementsTemporary(toIsolate);

				transaction.Commit();
			}
			catch (Exception ex)
			{
				// On any failure the transaction's changes are undone before the error is shown.
				transaction.RollBack();

				Extensions.ErrorBox(ex);
			}
		}
	}
}
