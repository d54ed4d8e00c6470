namespace PribeDex.Interop.StruXml.Revit.UI.ExtendedImportReport
{
  public class ReportListSettings
  {
    /// <summary>
    /// Initializes a new instance of the <see cref="ReportListSettings"/> class.
    /// </summary>
    public ReportListSettings()
    {
      // The defaults group first by Imported, then by Name, then by Type; CreateElementTree reads
      // all three, so each level is always set.
      GroupBy1 = AttributeType.Imported;
      GroupBy2 = AttributeType.Name;
      GroupBy3 = AttributeType.Type;
    }

    /// <summary>
    /// Gets or sets the name of property one.
    /// </summary>
    /// <value>
    /// The name of property one.
    /// </value>
    public AttributeType GroupBy1 { get; set; }

    /// <summary>
    /// Gets or sets the name of property two.
    /// </summary>
    /// <value>
    /// The name of property two.
    /// </value>
    public AttributeType GroupBy2 { get; set; }

    /// <summary>
    /// Gets or sets the name of property three.
    /// </summary>
    /// <value>
    /// The name of property three.
    /// </value>
    public AttributeType GroupBy3 { get; set; }
  }
}
