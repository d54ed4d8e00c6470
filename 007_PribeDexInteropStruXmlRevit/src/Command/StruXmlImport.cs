using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using PribeDex.Interop.StruXml.Data;
using PribeDex.Interop.StruXml.Revit.SchemaData;
using PribeDex.Interop.StruXml.Revit.UI.Import;
using PribeDex.Interop.StruXml.Revit.ViewModels.Import;
using PribeDex.Interop.StruXml.Revit.ViewModels;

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

        private const Eurocodetype DefaultCode = Eurocodetype.E;

        /// <summary>
        /// Made like StruXmlUpdate.Execute, with the import dialogue.
        /// </summary>
        public override Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements)
        {
            base.Execute(commandData, ref message, elements);
            try
            {
                AddinVersionChecker();
                Document doc = commandData.Application.ActiveUIDocument.Document;

                var ActiveCode = AnalyticalSchemas.GetEntity<ActiveCode>(doc.ProjectInformation) ?? new ActiveCode(DefaultCode, false);
                var CodesVM = new ChooseCodeVM(ActiveCode.Code, ActiveCode.IsDefaultCode, DefaultCode);
                ActiveCode.Code = CodesVM.SelectedCode;
                ActiveCode.IsDefaultCode = CodesVM.IsDefaultCode;

                var importVM = new ImportVM(CodesVM, commandData);
                var dlg = new ImportDialogue(doc);
                dlg.DataContext = importVM;
                dlg.ShowDialog();
            }
            catch
            {
                message = "There was an error reading the file.";
                return Result.Failed;
            }
            return Result.Succeeded;
        }
    }
}
