/*
 * Declares material lookups that return a Revit Material wrapped in Result, either for an
 * element's common properties or as a default for a Material_type.
 */
using Autodesk.Revit.DB;
using PribeDex.Interop.StruXml.Data;

namespace PribeDex.Interop.StruXml.Revit.Import.Interfaces
{
    public interface IMaterialService
    {
        Result<Material> GetMaterial(ICommonProperties structuralElement);

        Result<Material> GetDefaultMaterial(Material_type material);
    }
}
