/*
 * Pairs a display text with a material: the destination holds a settable Material_type, and the
 * source holds a read-only Revit Material.
 */
using Autodesk.Revit.DB;
using PribeDex.Interop.StruXml.Data;

namespace PribeDex.Interop.StruXml.Revit.Export.Mapping.Mat
{
    internal interface IMatMapDst
    {
        string Text { get; }
        Material_type Material { get; set; }
    }

    public interface IMatMapSrc
    {
        string Text { get; }
        Material Material { get; }
    }
}
