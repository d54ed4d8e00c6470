/*
 * Chooses the Revit elements the export processes, using the OnlySelected flag of the view model
 * it gets at construction.
 */
using System.Collections.Generic;
using System.Linq;

using Autodesk.Revit.DB;

using PribeDex.Interop.StruXml.Revit.SchemaData;

namespace PribeDex.Interop.StruXml.Revit.Export
{
    internal class DataCollector
    {
        ViewModel viewModel;
        Autodesk.Revit.UI.UIDocument uIDocument;
        Document document;

        public DataCollector(ViewModel viewModel)
        {
            this.viewModel = viewModel;
            this.uIDocument = viewModel.UIDocument;
            this.document = uIDocument.Document;
        }

        /// <summary>
        /// Union removes duplicates, so selecting a beam and one panel yields the beam plus every
        /// analytical panel in the document, with that panel listed once.
        /// </summary>
        private List<Element> GetSelected()
        {
            return uIDocument.Selection
                .GetElementIds()
                .Select(id => document.GetElement(id))
                .Union(document.GetElements(BuiltInCategory.OST_AnalyticalPanel))
                .ToList();
        }

        public List<Element> GetElements()
        {
            // When OnlySelected is off, the whole document is exported and the selection is
            // ignored.
            if (!viewModel.OnlySelected)
            {
                return document.GetAllElements();
            }

            return GetSelected();
        }
    }
}
