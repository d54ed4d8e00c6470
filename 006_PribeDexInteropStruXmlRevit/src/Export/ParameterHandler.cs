using Autodesk.Revit.DB;

namespace PribeDex.Interop.StruXml.Revit.Export
{
    /// <summary>
    /// A helper class that handles revit parameters
    /// </summary>
    public static class ParameterHandler
    {
        /// <summary>
        /// A function that determines whether the given parameter,
        /// can be converted to a material.
        /// </summary>
        /// <param name="parameter">The parameter that will be checked.</param>
        /// <returns>True if the passed parameter contains a material value.</returns>
        public static bool FindMaterialParameter(Parameter parameter)
        {
            // Only the parameter's definition type is tested; the stored value is not read, so a
            // material parameter with no material assigned still returns true.
            return (parameter.Definition.ParameterType == ParameterType.Material);
        }
    }
}
