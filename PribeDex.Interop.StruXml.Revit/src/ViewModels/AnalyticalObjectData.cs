/*
 * One row of the analytical list: a display name and a Revit element id, plus the UIDocument used
 * to show that element and make it the only selection.
 */
using System;
using Autodesk.Revit.UI;
using Autodesk.Revit.DB;

namespace PribeDex.Interop.StruXml.Revit.ViewModels
{
    public class AnalyticalObjectData
	{
		private String name;
		private ElementId id;

        public UIDocument UIdoc { get; set; }

		public AnalyticalObjectData(string _name, ElementId _id, UIDocument uIdoc)
		{
			name = _name;
			id = _id;
			UIdoc = uIdoc;
		}

		#region Properties
		public String Name { get { return name; } set { name = value; } }

		public ElementId Id { get { return id; } set { id = value; } }

		/// <summary>
		/// The same steps as the view model's Focus, on this row's own id.
		/// </summary>
		public void Focus()
		{
			UIdoc.ShowElements(Id);

			var selectedIds = UIdoc.Selection.GetElementIds();

            selectedIds.Clear();

			selectedIds.Add(Id);

            UIdoc.Selection.SetElementIds(selectedIds);
		}
        #endregion
    }
}
