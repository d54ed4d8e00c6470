using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;

namespace PribeDex.Interop.StruXml.Revit.Command
{
    /// <summary>
    /// Exports the model to a struxml file through the export wizard.
    /// </summary>
    [Transaction(TransactionMode.Manual), Regeneration(RegenerationOption.Manual)]
    public class StruXmlExport : StruXmlCommand
    {
        public static string ClassName => typeof(StruXmlExport).ToString();

        public static string Name => "StruXml Export";

        public static string Text => "Export StruXml";

        public static string ToolTip => "Export the structural model to a struxml file.";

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
