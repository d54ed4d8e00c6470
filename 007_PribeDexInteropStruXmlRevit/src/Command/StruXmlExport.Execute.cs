using Autodesk.Revit.DB;
using Autodesk.Revit.UI;

namespace PribeDex.Interop.StruXml.Revit.Command
{
    public partial class StruXmlExport
    {
        /// <summary>
        /// The wizard does the export; the command only opens it on the active document.
        /// </summary>
        public override Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements)
        {
            base.Execute(commandData, ref message, elements);
            try
            {
                AddinVersionChecker();
                var dialog = new Export.Dialog();
                dialog.DataContext = new Export.ViewModel(commandData);
                dialog.ShowDialog();
            }
            catch
            {
                message = "There was an error exporting the model.";
                return Result.Failed;
            }
            return Result.Succeeded;
        }
    }
}
