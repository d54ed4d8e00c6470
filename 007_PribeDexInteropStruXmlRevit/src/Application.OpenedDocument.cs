using Autodesk.Revit.DB;

namespace PribeDex.Interop.StruXml.Revit
{
    /// <summary>
    /// The part of the add-in class that SchemaData uses: the document opened last, from which old
    /// schemas are erased. The rest of the class is 006's Application.cs, which sets it when a
    /// document opens.
    /// </summary>
    public partial class Application
    {
        internal static Document OpenedDocument { get; set; }
    }
}
