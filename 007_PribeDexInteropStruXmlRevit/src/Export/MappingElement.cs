using PribeDex.Interop.StruXml.Revit.Common;

namespace PribeDex.Interop.StruXml.Revit.Export;

/// <summary>
/// Pairs a Revit element with the exchange-file element made from it.
/// </summary>
internal class MappingElement
{
    public RevitElement RevitElement { get; set; }
    public StruXmlElement StruXmlElement { get; set; }

    public MappingElement(RevitElement revitElement, StruXmlElement struXmlElement)
    {
        RevitElement = revitElement;
        StruXmlElement = struXmlElement;
    }
}
