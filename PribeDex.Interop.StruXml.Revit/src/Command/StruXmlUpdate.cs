/*
 * Revit command that updates the model from a struxml file. It reads the project's stored active
 * code, or falls back to a default, and passes it to a code-choice view model. It copies the
 * chosen code back, then shows a modal update dialogue bound to an import view model.
 */
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using PribeDex.Interop.StruXml.Revit.UI.Import;
using PribeDex.Interop.StruXml.Revit.ViewModels;
using PribeDex.Interop.StruXml.Revit.ViewModels.Import;
using PribeDex.Interop.StruXml.Data;
using PribeDex.Interop.StruXml.Revit.SchemaData;

namespace PribeDex.Interop.StruXml.Revit.Command
{
    /// <summary>
    /// Manual transaction mode means Revit opens no transaction for this command, so any model
    /// change must start its own.
    /// </summary>
    [Transaction(TransactionMode.Manual), Regeneration(RegenerationOption.Manual)]
    internal class StruXmlUpdate : StruXmlCommand
    {
        /// <summary>
        /// Fallback code used when project information holds no stored ActiveCode entity; it is
        /// also handed to ChooseCodeVM as the default.
        /// </summary>
        private const Eurocodetype DefaultCode = (Eurocodetype)15;

        public static string ClassName => typeof(StruXmlUpdate).ToString();

        public static string Name => "StruXml Update";

        public static string Text => "Update StruXml";

        public static string ToolTip=> "Update the model using a struxml file.";


        public override Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements)
        {
            try
            {
                // Base setup runs first, before the version check and any document access.
                base.Execute(commandData, ref message, elements);
                AddinVersionChecker();
                Document doc = commandData.Application.ActiveUIDocument.Document;

                // A missing schema entity yields a new ActiveCode whose second flag is false.
                var ActiveCode = AnalyticalSchemas.GetEntity<ActiveCode>(doc.ProjectInformation) ?? new ActiveCode(DefaultCode, false);
                var CodesVM = new ChooseCodeVM(ActiveCode.Code, ActiveCode.IsDefaultCode, DefaultCode);
                ActiveCode.Code = CodesVM.SelectedCode;
                ActiveCode.IsDefaultCode = CodesVM.IsDefaultCode;

                var importVM = new ImportVM(CodesVM, commandData);
                var dlg = new UpdateDialogue(doc);
                dlg.DataContext = importVM;
                dlg.ShowDialog();
            }
            catch
            {
                // Any exception from any step lands here, including the version check or the
                // dialogue.
                message = "There was an error reading the file.";
                return Result.Failed;
            }
            // Success is returned once the modal dialogue closes, whatever the user chose in it.
            return Result.Succeeded;
        }


    }
}
