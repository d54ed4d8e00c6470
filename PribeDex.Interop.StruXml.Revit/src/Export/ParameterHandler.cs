/*
 * Offers one predicate that is true when a Revit parameter's definition has the material parameter
 * type.
 */
using Autodesk.Revit.DB;

namespace PribeDex.Interop.StruXml.Revit.Export
{
    public static class ParameterHandler
    {
        public static bool FindMaterialParameter(Parameter parameter)
        {
            return parameter.Definition.ParameterType == ParameterType.Material;
        }
    }
}
