using System.Collections.Generic;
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

/// <summary>
/// A section mapping row: the members that use the Revit section type, and the source and target
/// of the mapping as the generic exporters read them.
/// </summary>
internal class SectionMappingElement(RevitElement revitElement, StruXmlElement struXmlElement) : MappingElement(revitElement, struXmlElement)
{
    public List<Autodesk.Revit.DB.ElementId> ElementIds { get; set; } = new List<Autodesk.Revit.DB.ElementId>();
    public Mapping.Sec.ISecMapSrc SecMapSrc { get; set; }
    public Mapping.Sec.ISecMapDst SecMapDst { get; set; }
}
