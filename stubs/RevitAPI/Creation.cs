// Stand-in for the Revit API (Autodesk.Revit.Creation): the factories add plain elements to the document.
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;

namespace Autodesk.Revit.Creation
{
	public class Application
	{
		public InstanceBinding NewInstanceBinding() => new InstanceBinding();
		public InstanceBinding NewInstanceBinding(CategorySet categories) => new InstanceBinding { Categories = categories };
	}

	public class ItemFactoryBase
	{
		internal readonly DB.Document Doc;
		internal ItemFactoryBase(DB.Document document) { Doc = document; }
		public ModelCurve NewModelCurve(Curve curve, SketchPlane sketchPlane) =>
			new ModelCurve(Doc) { GeometryCurve = curve, SketchPlane = sketchPlane };
		public ModelCurveArray NewModelCurveArray(CurveArray curves, SketchPlane sketchPlane)
		{
			var result = new ModelCurveArray();
			foreach (var c in curves) result.Append(NewModelCurve(c, sketchPlane));
			return result;
		}
		public Group NewGroup(ICollection<ElementId> elementIds) => new Group(Doc) { MemberIds = elementIds.ToList() };
		/// <summary>
		/// The view is ignored here; Revit shows the new plane in that view.
		/// </summary>
		public ReferencePlane NewReferencePlane2(XYZ bubbleEnd, XYZ freeEnd, XYZ thirdPnt, View view) =>
			new ReferencePlane(Doc) { BubbleEnd = bubbleEnd, FreeEnd = freeEnd, Normal = (freeEnd - bubbleEnd).CrossProduct(thirdPnt - bubbleEnd).Normalize() };
		/// <summary>
		/// The profile and isVertical are ignored, so the opening has no shape, unlike Revit, which
		/// cuts the profile through the host.
		/// </summary>
		public Opening NewOpening(Element host, CurveArray profile, bool isVertical) => new Opening(Doc) { DependsOn = host.Id };
	}

	public class Document : ItemFactoryBase
	{
		internal Document(DB.Document document) : base(document) { }

		FamilyInstance Place(XYZ location, FamilySymbol symbol, StructuralType type, Level level)
		{
			var instance = new FamilyInstance(Doc) { StructuralType = type, LevelId = level?.Id ?? ElementId.InvalidElementId, Category = symbol.Category };
			instance.Location = type == StructuralType.Beam || type == StructuralType.Brace
				? new LocationCurve { Curve = Line.CreateBound(location, location + XYZ.BasisX) }
				: new LocationPoint { Point = location };
			instance.ChangeTypeId(symbol.Id);
			return CreatedParameters.Give(instance);
		}
		public FamilyInstance NewFamilyInstance(XYZ location, FamilySymbol symbol, StructuralType structuralType) => Place(location, symbol, structuralType, null);
		public FamilyInstance NewFamilyInstance(XYZ location, FamilySymbol symbol, Level level, StructuralType structuralType) => Place(location, symbol, structuralType, level);

		static IList<CurveLoop> Loops(CurveArray profile) => new List<CurveLoop> { CurveLoop.Create(profile.ToList()) };
		public Floor NewFloor(CurveArray profile, FloorType floorType, Level level, bool structural) =>
			Floor.Create(Doc, Loops(profile), floorType.Id, level.Id, structural, null, 0);
		public Floor NewSlab(CurveArray profile, Level level, Line slopedArrow, double slope, bool isStructural) =>
			Floor.Create(Doc, Loops(profile), ElementId.InvalidElementId, level.Id, isStructural, slopedArrow, slope);
		public Floor NewFoundationSlab(CurveArray profile, FloorType floorType, Level level, bool structural, XYZ normal) =>
			NewFloor(profile, floorType, level, structural);

		/// <summary>
		/// Both points are ignored here; Revit uses them as opposite corners of the rectangular
		/// wall opening.
		/// </summary>
		public Opening NewOpening(Wall wall, XYZ pntStart, XYZ pntEnd) => new Opening(Doc) { DependsOn = wall.Id };

		// The support keeps its fixities and spring moduli as parameters, like the ones Revit gives a boundary condition.
		BoundaryConditions Support(Element host, BoundaryConditionsType type, string[] axes, string restraint, params (TranslationRotationValue state, double spring)[] values)
		{
			var bc = new BoundaryConditions(Doc) { Type = type, HostElementId = host.Id };
			switch (host)
			{
				case AnalyticalElement a when a.GetCurve() is Curve c:
					if (type == BoundaryConditionsType.Line) bc.Curve = c; else bc.Point = c.GetEndPoint(0);
					break;
				case AnalyticalSurfaceBase s when s.GetOuterContour() is CurveLoop loop:
					bc.Loops = new List<CurveLoop> { loop };
					break;
			}
			bc.Parameters.Insert(new Parameter("Orient to", StorageType.Integer));
			for (int i = 0; i < values.Length; i++)
			{
				var direction = new Parameter("Direction " + axes[i], StorageType.Integer, Enum.Parse<BuiltInParameter>("BOUNDARY_DIRECTION_" + axes[i]));
				direction.Set((int)values[i].state);
				var spring = new Parameter("Restraint " + axes[i], StorageType.Double, Enum.Parse<BuiltInParameter>("BOUNDARY_" + restraint + "RESTRAINT_" + axes[i]));
				spring.Set(values[i].spring);
				bc.Parameters.Insert(direction);
				bc.Parameters.Insert(spring);
			}
			return bc;
		}
		static readonly string[] Axes = { "X", "Y", "Z", "ROT_X", "ROT_Y", "ROT_Z" };
		public BoundaryConditions NewPointBoundaryConditions(Reference reference, TranslationRotationValue xTranslation, double springModulusX,
			TranslationRotationValue yTranslation, double springModulusY, TranslationRotationValue zTranslation, double springModulusZ,
			TranslationRotationValue xRotation, double springModulusRotX, TranslationRotationValue yRotation, double springModulusRotY,
			TranslationRotationValue zRotation, double springModulusRotZ) =>
			Support(Doc.GetElement(reference.ElementId), BoundaryConditionsType.Point, Axes, "", (xTranslation, springModulusX), (yTranslation, springModulusY),
				(zTranslation, springModulusZ), (xRotation, springModulusRotX), (yRotation, springModulusRotY), (zRotation, springModulusRotZ));
		public BoundaryConditions NewLineBoundaryConditions(Reference reference, TranslationRotationValue xTranslation, double springModulusX,
			TranslationRotationValue yTranslation, double springModulusY, TranslationRotationValue zTranslation, double springModulusZ,
			TranslationRotationValue xRotation, double springModulusRotX) =>
			Support(Doc.GetElement(reference.ElementId), BoundaryConditionsType.Line, Axes, "LINEAR_", (xTranslation, springModulusX), (yTranslation, springModulusY),
				(zTranslation, springModulusZ), (xRotation, springModulusRotX));
		public BoundaryConditions NewAreaBoundaryConditions(Element element, TranslationRotationValue xTranslation, double springModulusX,
			TranslationRotationValue yTranslation, double springModulusY, TranslationRotationValue zTranslation, double springModulusZ) =>
			Support(element, BoundaryConditionsType.Area, Axes, "AREA_", (xTranslation, springModulusX), (yTranslation, springModulusY), (zTranslation, springModulusZ));
	}
}

namespace Autodesk.Revit.DB
{
	// The add-in names the family factory with only Autodesk.Revit.DB imported.
	public class FamilyItemFactory : Creation.ItemFactoryBase
	{
		internal FamilyItemFactory(Document document) : base(document) { }
		/// <summary>
		/// isSolid and end are ignored, so the extrusion has no depth and is never a void, unlike
		/// Revit, which extrudes the profile to end.
		/// </summary>
		public Extrusion NewExtrusion(bool isSolid, CurveArrArray profile, SketchPlane sketchPlane, double end) =>
			new Extrusion(Doc) { Sketch = new Sketch(Doc) { Profile = profile, SketchPlane = sketchPlane } };
		/// <summary>
		/// The view and both references are ignored; Revit locks an alignment between the two
		/// references.
		/// </summary>
		public Dimension NewAlignment(View view, Reference reference1, Reference reference2) => new Dimension(Doc);
	}
}
