// Stand-in for the Revit API (what the export reads: analytical panel geometry, family form visibility, InapplicableDataException): written from how PribeDex calls it.
using System.Collections.Generic;

namespace Autodesk.Revit.DB
{
	public class FamilyElementVisibility
	{
		public bool IsShownInMedium { get; set; } = true;
		public bool IsShownInFine { get; set; } = true;
	}

	public partial class GenericForm
	{
		public FamilyElementVisibility GetVisibility() => new FamilyElementVisibility();
	}
}

namespace Autodesk.Revit.DB.Structure
{
	public partial class AnalyticalPanel
	{
		// One planar face bounded by the panel's outer contour, as the coarse geometry of a panel.
		public override GeometryElement get_Geometry(Options options)
		{
			if (OuterContour == null) return new GeometryElement();
			var t = GetTransform();
			var face = new PlanarFace(t.Origin, t.BasisZ);
			var edges = new EdgeArray();
			foreach (var c in OuterContour) edges.Append(new Edge(c));
			face.EdgeLoops.Append(edges);
			var solid = new Solid();
			solid.Faces.Append(face);
			return new GeometryElement(new List<GeometryObject> { solid });
		}
	}
}

namespace Autodesk.Revit.Exceptions
{
	public class InapplicableDataException(string message) : ArgumentException(message) { }
}
