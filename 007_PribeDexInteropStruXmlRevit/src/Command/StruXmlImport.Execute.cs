using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using PribeDex.Interop.StruXml.Data;
using PribeDex.Interop.StruXml.Revit.SchemaData;
using PribeDex.Interop.StruXml.Revit.UI.Import;
using PribeDex.Interop.StruXml.Revit.ViewModels;
using PribeDex.Interop.StruXml.Revit.ViewModels.Import;

namespace PribeDex.Interop.StruXml.Revit.Command
{
    public partial class StruXmlImport
    {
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
