/*
 * Revit command that opens a Guid search dialog on the active document and, when the dialog
 * returns an element id, makes that element the current selection and brings it into view.
 */
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using PribeDex.Interop.StruXml.Revit.UI.Import;

namespace PribeDex.Interop.StruXml.Revit.Command
{
    /// <summary>
    /// Finds the element that carries a given Guid.
    /// </summary>
    [Transaction(TransactionMode.Manual), Regeneration(RegenerationOption.Manual)]
    public class SearchByGuid : StruXmlCommand
    {
        public static string ClassName => typeof(SearchByGuid).ToString();

        public static string Name => "StruXml Search";

        public static string Text => "Search by Guid";

        public static string ToolTip => "Find and select the element with a given StruXml Guid.";

        /// <summary>
        /// The element found is selected and shown; nothing found changes nothing.
        /// </summary>
        public override Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements)
        {
            // Runs the base command setup outside the try block, so a failure here is not turned
            // into the error message below.
            base.Execute(commandData, ref message, elements);
            try
            {
                AddinVersionChecker();
                UIDocument uidoc = commandData.Application.ActiveUIDocument;
                var dlg = new GuidSearchDialogue(uidoc.Document);
                dlg.ShowDialog();
                if (dlg.Searched != null)
                {
                    // Replaces, rather than extends, the current selection with the single found
                    // id.
                    uidoc.Selection.SetElementIds(new[] { dlg.Searched });
                    uidoc.ShowElements(dlg.Searched);
                }
            }
            catch
            {
                // Any exception, including one from the version check, is reported through message
                // with Result.Failed.
                message = "There was an error searching the element.";
                return Result.Failed;
            }
            return Result.Succeeded;
        }
    }
}
