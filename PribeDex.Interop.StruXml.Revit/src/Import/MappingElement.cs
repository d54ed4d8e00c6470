/*
 * One row of a mapping table, pairing a StruXML element with the Revit element chosen for it.
 */
using System.Collections.Generic;
using PribeDex.Interop.StruXml.Revit.Common;

namespace PribeDex.Interop.StruXml.Revit.Import;

internal class MappingElement
{
    private ViewModel viewModel;
    public StruXmlElement StruXmlElement { get; set; }
    public RevitElement RevitElement { get; set; }

    /// <summary>
    /// The view model is queried on every read, so this needs the view model passed to the
    /// constructor.
    /// </summary>
    public List<RevitElement> SectionMappingOptions { get => viewModel.SectionMappingOptions(StruXmlElement); }

    public MappingElement(StruXmlElement struXmlElement, RevitElement revitElement, ViewModel viewModel = null)
    {
        RevitElement = revitElement;
        StruXmlElement = struXmlElement;
        this.viewModel = viewModel;
    }
}
