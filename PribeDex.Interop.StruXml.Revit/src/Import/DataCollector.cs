/*
 * Holds the ViewModel together with its UI document and that document's Revit Document, all read
 * once from the ViewModel at construction.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using PribeDex.Interop.StruXml.Data;

namespace PribeDex.Interop.StruXml.Revit.Import
{
    internal class DataCollector
    {
        private ViewModel viewModel;
        private UIDocument uIDocument;
        private Document document;

        public DataCollector(ViewModel viewModel)
        {
            this.viewModel = viewModel;
            uIDocument = viewModel.UIDocument;
            document = uIDocument.Document;
        }
    }
}
