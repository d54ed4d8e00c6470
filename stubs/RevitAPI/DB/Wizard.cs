// Stand-in for the Revit API (Autodesk.Revit.DB): the members the 007 import wizard's importers call, kept in memory.
namespace Autodesk.Revit.DB
{
	public partial class Document
	{
		public GeomCombination CombineElements(CombinableElementArray members) => new GeomCombination(this);
	}

	public partial class Plane
	{
		public double Distance(Plane other) => System.Math.Abs((other.Origin - Origin).DotProduct(Normal));
	}

	public partial class CurveArrArray
	{
		[System.Runtime.CompilerServices.IndexerName("Items")] public CurveArray this[int i] => items[i];
	}
}
