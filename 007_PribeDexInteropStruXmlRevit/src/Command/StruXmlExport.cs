using Autodesk.Revit.Attributes;

namespace PribeDex.Interop.StruXml.Revit.Command
{
    /// <summary>
    /// Exports the model to a struxml file through the export wizard (Execute in StruXmlExport.Execute.cs).
    /// </summary>
    [Transaction(TransactionMode.Manual), Regeneration(RegenerationOption.Manual)]
    public partial class StruXmlExport : StruXmlCommand
    {
        public static string ClassName => typeof(StruXmlExport).ToString();

        public static string Name => "StruXml Export";

        public static string Text => "Export StruXml";

        public static string ToolTip => "Export the structural model to a struxml file.";
    }
}
