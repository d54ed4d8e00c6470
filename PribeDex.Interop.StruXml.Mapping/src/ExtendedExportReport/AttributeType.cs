namespace PribeDex.Interop.StruXml.Mapping.ExtendedExportReport
{
    /// <summary>
    /// Column kinds of the export report; members are implicitly numbered 0 to 4 in declaration
    /// order, so reordering changes their values.
    /// </summary>
    public enum AttributeType
    {
        // ReSharper disable once InconsistentNaming
        Exported,

        // ReSharper disable once InconsistentNaming
        Type,

        // ReSharper disable once InconsistentNaming
        Name,

        // ReSharper disable once InconsistentNaming
        ID,

        // ReSharper disable once InconsistentNaming
        Message
    }
}
