using Autodesk.Revit.Attributes;

namespace PribeDex.Interop.StruXml.Revit.Command
{
    /// <summary>
    /// Finds the element that carries a given Guid (Execute in SearchByGuid.Execute.cs).
    /// </summary>
    [Transaction(TransactionMode.Manual), Regeneration(RegenerationOption.Manual)]
    public partial class SearchByGuid : StruXmlCommand
    {
        public static string ClassName => typeof(SearchByGuid).ToString();

        public static string Name => "StruXml Search";

        public static string Text => "Search by Guid";

        public static string ToolTip => "Find and select the element with a given StruXml Guid.";
    }
}
