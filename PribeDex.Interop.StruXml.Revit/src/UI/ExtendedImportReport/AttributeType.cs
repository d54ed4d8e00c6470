/*
 * Names the kinds of attribute for an entry in an extended import report.
 */
namespace PribeDex.Interop.StruXml.Revit.UI.ExtendedImportReport
{
    public enum AttributeType
    {
        Imported,
        Type,
        Name,
        ID,
        Message
    }
}
