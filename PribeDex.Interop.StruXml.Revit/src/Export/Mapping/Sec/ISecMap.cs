/*
 * Pairs a display text with a section: the destination holds a settable Section_type, and the
 * source holds a Revit FamilySymbol plus a material type string.
 */
using PribeDex.Interop.StruXml.Data;
using Autodesk.Revit.DB;

namespace PribeDex.Interop.StruXml.Revit.Export.Mapping.Sec
{
    internal interface ISecMapDst
    {
        string Text { get; }
        Section_type Section { get; set; }
    }

    internal interface ISecMapSrc
    {
        string Text { get; }
        FamilySymbol Section { get; }
        string MaterialType { get; }
    }
}
