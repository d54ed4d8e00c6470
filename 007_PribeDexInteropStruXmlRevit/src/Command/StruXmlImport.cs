using Autodesk.Revit.Attributes;

namespace PribeDex.Interop.StruXml.Revit.Command
{
    /// <summary>
    /// Imports a struxml file into the model (Execute in StruXmlImport.Execute.cs).
    /// </summary>
    [Transaction(TransactionMode.Manual), Regeneration(RegenerationOption.Manual)]
    public partial class StruXmlImport : StruXmlCommand
    {
        public static string ClassName => typeof(StruXmlImport).ToString();

        public static string Name => "StruXml Import";

        public static string Text => "Import StruXml";

        public static string ToolTip => "Import a struxml file into the model.";
    }
}
