/*
 * Registers a Revit command that creates the import view model from the running application, links
 * it and the import dialog in both directions, and shows the dialog modally. Any exception raised
 * during the version check or the wizard becomes a failed result with a message for Revit.
 */
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;

namespace PribeDex.Interop.StruXml.Revit.Command
{
    /// <summary>
    /// Imports a struxml file into the model.
    /// </summary>
    [Transaction(TransactionMode.Manual), Regeneration(RegenerationOption.Manual)]
    public class StruXmlImport : StruXmlCommand
    {
        public static string ClassName => typeof(StruXmlImport).ToString();

        public static string Name => "StruXml Import";

        public static string Text => "Import StruXml";

        public static string ToolTip => "Import a struxml file into the model.";

        /// <summary>
        /// Opens the import wizard on the active document, as StruXmlExport opens the export wizard.
        /// </summary>
        public override Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements)
        {
            base.Execute(commandData, ref message, elements);
            try
            {
                AddinVersionChecker();
                var viewModel = new Import.ViewModel(commandData.Application);
                var dialog = new Import.Dialog();
                dialog.DataContext = viewModel;
                // Unlike the export command, the view model is also given a reference back to its
                // window, after DataContext has been set.
                viewModel.Dialog = dialog;
                // ShowDialog blocks until the window closes, so Succeeded is returned only after
                // the wizard ends.
                dialog.ShowDialog();
            }
            catch
            {
                // The catch also covers AddinVersionChecker, so a failing check reports this
                // file-reading message too.
                message = "There was an error reading the file.";
                return Result.Failed;
            }
            return Result.Succeeded;
        }
    }
}
