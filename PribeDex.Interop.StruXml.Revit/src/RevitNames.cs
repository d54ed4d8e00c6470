/*
 * Fixed English display names of five Revit categories, returned by read-only properties that give
 * the same string on every read.
 */
namespace PribeDex.Interop.StruXml.Revit
{
    public static class RevitNames
    {
        public static string Floors => "Floors";
        public static string StructuralColumns => "Structural Columns";
        public static string StructuralFoundations => "Structural Foundations";
        public static string StructuralFraming => "Structural Framing";
        public static string Walls => "Walls";
    }
}
