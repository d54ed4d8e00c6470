/*
 * Holds five string attributes of one report item: operation, name, type, ID and GUID. Clone
 * builds a new instance that carries the same five values. The static strings are fixed status
 * labels.
 */
namespace PribeDex.Interop;

public class ExtendedReportItemData
{
    public string AttributeOperation { get; set; }

    public string AttributeName { get; set; }

    public string AttributeType { get; set; }

    public string AttributeID { get; set; }

    public string GUID { get; set; }

    public ExtendedReportItemData()
    {

    }

    public ExtendedReportItemData(string attributeOperation, string attributeName, string attributeType, string attributeID, string guid)
    {
        this.AttributeOperation = attributeOperation;
        this.AttributeName = attributeName;
        this.AttributeType = attributeType;
        this.AttributeID = attributeID;
        this.GUID = guid;
    }

    public ExtendedReportItemData Clone()
    {
        return new ExtendedReportItemData(AttributeOperation, AttributeName, AttributeType, AttributeID, GUID);
    }

    /// <summary>
    /// Each outcome label is paired with its negative form, plus a single Warning label; they are
    /// static readonly fields, not constants.
    /// </summary>
    public static readonly string Exported = "Exported";
    public static readonly string NotExported = "Not exported";
    public static readonly string Imported = "Imported";
    public static readonly string NotImported = "Not imported";
    public static readonly string Updated = "Updated";
    public static readonly string NotUpdated = "Not updated";
    public static readonly string Removed = "Removed";
    public static readonly string NotRemoved = "Not removed";
    public static readonly string Warning = "Warning";
}
