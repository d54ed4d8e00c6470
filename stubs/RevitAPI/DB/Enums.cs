// Stand-in for the Revit API (Autodesk.Revit.DB enumerations): only the members PribeDex uses.
namespace Autodesk.Revit.DB
{
	public enum BuiltInCategory : int
	{
		INVALID = -1,
		OST_Walls = -2000011,
		OST_Floors = -2000032,
		OST_StructuralFraming = -2001320,
		OST_StructuralColumns = -2001330,
	}

	public enum BuiltInParameter : int
	{
		INVALID = -1,
		STRUCTURAL_MATERIAL_PARAM = -1001001,
	}
}
