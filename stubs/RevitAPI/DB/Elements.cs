// Stand-in for the Revit API (Autodesk.Revit.DB elements): plain in-memory elements, written from how PribeDex calls them.
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB.Structure;

namespace Autodesk.Revit.DB
{
	public class Color
	{
		public Color(byte red, byte green, byte blue) { Red = red; Green = green; Blue = blue; }
		public byte Red { get; }
		public byte Green { get; }
		public byte Blue { get; }
	}

	public class Material(Document document) : Element(document)
	{
		public static ElementId Create(Document document, string name) => new Material(document) { Name = name }.Id;
		public string MaterialClass { get; set; } = "";
		public string MaterialCategory { get; set; } = "";
		public Color Color { get; set; } = new Color(127, 127, 127);
		public ElementId CutForegroundPatternId { get; set; } = ElementId.InvalidElementId;
		public ElementId AppearanceAssetId { get; set; } = ElementId.InvalidElementId;
		public ElementId StructuralAssetId { get; set; } = ElementId.InvalidElementId;
	}
	public class AppearanceAssetElement(Document document) : Element(document) { }
	public class FillPatternElement(Document document) : Element(document) { }
	public class PropertySetElement(Document document) : Element(document) { }
	public class ProjectInfo(Document document) : Element(document) { }
	public class BasePoint(Document document) : Element(document)
	{
		public XYZ Position { get; set; } = XYZ.Zero;
		public bool IsShared { get; set; }
		public static BasePoint GetProjectBasePoint(Document document) => Get(document, false);
		public static BasePoint GetSurveyPoint(Document document) => Get(document, true);
		/// <summary>
		/// When the document holds no BasePoint with the requested IsShared value, this stub makes
		/// a new one with that flag, whereas a Revit project always already holds both the project
		/// base point and the survey point.
		/// </summary>
		static BasePoint Get(Document document, bool shared) =>
			new FilteredElementCollector(document).OfClass(typeof(BasePoint)).Cast<BasePoint>().FirstOrDefault(b => b.IsShared == shared)
			?? new BasePoint(document) { IsShared = shared };
	}

	public enum ViewType { Elevation }
	public class View(Document document) : Element(document)
	{
		public ViewType ViewType { get; set; }
		public ICollection<ElementId> IsolatedElementIds { get; private set; } = new List<ElementId>();
		public void IsolateElementsTemporary(ICollection<ElementId> ids) => IsolatedElementIds = ids.ToList();
	}

	public class Level(Document document) : Element(document)
	{
		public static Level Create(Document document, double elevation) => new Level(document) { Elevation = elevation, Name = "Level " + document.Elements.OfType<Level>().Count() };
		public double Elevation { get; set; }
		public Reference GetPlaneReference() => new Reference(this);
	}
	public class Grid(Document document) : Element(document)
	{
		public static Grid Create(Document document, Line line) => new Grid(document) { Curve = line, Name = document.Elements.OfType<Grid>().Count().ToString() };
		public static Grid Create(Document document, Arc arc) => new Grid(document) { Curve = arc, Name = document.Elements.OfType<Grid>().Count().ToString() };
		public Curve Curve { get; private set; }
	}
	public class ReferencePlane(Document document) : Element(document)
	{
		public XYZ BubbleEnd { get; internal set; }
		public XYZ FreeEnd { get; internal set; }
		public XYZ Normal { get; internal set; }
		public Reference GetReference() => new Reference(this);
		public Plane GetPlane() => Plane.CreateByOriginAndBasis(BubbleEnd, (FreeEnd - BubbleEnd).Normalize(), Normal.CrossProduct((FreeEnd - BubbleEnd).Normalize()));
	}

	public class Location { }
	public class LocationPoint : Location
	{
		public XYZ Point { get; set; }
		public double Rotation { get; set; }
	}
	public class LocationCurve : Location
	{
		public Curve Curve { get; set; }
	}

	public class CompoundStructureLayer
	{
		public CompoundStructureLayer(double width, MaterialFunctionAssignment function, ElementId materialId)
		{
			Width = width; Function = function; MaterialId = materialId;
		}
		public double Width { get; set; }
		public MaterialFunctionAssignment Function { get; set; }
		public ElementId MaterialId { get; set; }
	}
	public enum MaterialFunctionAssignment { Structure }
	public enum ShellLayerType { Exterior, Interior }
	public enum EndCapCondition { NoEndCap }

	public class CompoundStructure
	{
		List<CompoundStructureLayer> layers = new List<CompoundStructureLayer>();
		readonly int[] shellLayers = new int[2];
		public static CompoundStructure CreateSingleLayerCompoundStructure(MaterialFunctionAssignment function, double width, ElementId materialId) =>
			new CompoundStructure { layers = { new CompoundStructureLayer(width, function, materialId) }, StructuralMaterialIndex = function == MaterialFunctionAssignment.Structure ? 0 : -1 };
		public IList<CompoundStructureLayer> GetLayers() => layers.ToList();
		public int LayerCount => layers.Count;
		public int StructuralMaterialIndex { get; set; } = -1;
		public EndCapCondition EndCap { get; set; }
		public double GetWidth() => layers.Sum(l => l.Width);
		public void SetLayerWidth(int layerIdx, double width) => layers[layerIdx].Width = width;
		public void SetMaterialId(int layerIdx, ElementId materialId) => layers[layerIdx].MaterialId = materialId;
		/// <summary>
		/// Any count is stored without checking it against the layers, whereas Revit throws for a
		/// count the structure cannot hold.
		/// </summary>
		public void SetNumberOfShellLayers(ShellLayerType shellLayerType, int numLayers) => shellLayers[(int)shellLayerType] = numLayers;
		public int GetNumberOfShellLayers(ShellLayerType shellLayerType) => shellLayers[(int)shellLayerType];
		/// <summary>
		/// Does nothing in this stub, unlike Revit, which resets the layer's priority to its
		/// default.
		/// </summary>
		public void ResetLayerPriority(int layerIdx) { }
	}

	public class HostObjAttributes(Document document) : ElementType(document)
	{
		CompoundStructure structure;
		public CompoundStructure GetCompoundStructure() => structure;
		public void SetCompoundStructure(CompoundStructure s) => structure = s;
	}
	public enum WallKind { Basic }
	public class WallType(Document document) : HostObjAttributes(document)
	{
		public WallKind Kind { get; set; }
		public double Width => GetCompoundStructure()?.GetWidth() ?? 0;
	}
	public class FloorType(Document document) : HostObjAttributes(document)
	{
		public bool IsFoundationSlab { get; set; }
	}
	public class WallFoundationType(Document document) : ElementType(document) { }

	public class HostObject(Document document) : Element(document) { }
	public class Wall(Document document) : HostObject(document)
	{
		public static Wall Create(Document document, IList<Curve> profile, ElementId wallTypeId, ElementId levelId, bool structural) =>
			Create(document, profile, wallTypeId, levelId, structural, XYZ.BasisZ);
		public static Wall Create(Document document, IList<Curve> profile, ElementId wallTypeId, ElementId levelId, bool structural, XYZ normal)
		{
			var wall = new Wall(document) { LevelId = levelId, Structural = structural, Profile = profile.ToList(), Location = new LocationCurve { Curve = profile[0] } };
			wall.ChangeTypeId(wallTypeId);
			return CreatedParameters.Give(wall);
		}
		public static Wall Create(Document document, Curve curve, ElementId wallTypeId, ElementId levelId, double height, double offset, bool flip, bool structural)
		{
			var wall = new Wall(document) { LevelId = levelId, Structural = structural, Flipped = flip, Height = height, Offset = offset, Location = new LocationCurve { Curve = curve } };
			wall.ChangeTypeId(wallTypeId);
			return CreatedParameters.Give(wall);
		}
		public bool Structural { get; set; }
		public IList<Curve> Profile { get; private set; }
		public double Height { get; set; }
		public double Offset { get; set; }
		public bool Flipped { get; set; }
		public double Width => WallType?.Width ?? 0;
		public WallType WallType { get => Document.GetElement(GetTypeId()) as WallType; set => ChangeTypeId(value.Id); }
	}
	public class Floor(Document document) : HostObject(document)
	{
		public static Floor Create(Document document, IList<CurveLoop> profile, ElementId floorTypeId, ElementId levelId) =>
			Create(document, profile, floorTypeId, levelId, true, null, 0);
		/// <summary>
		/// slopeArrow and slope are ignored here, so every floor comes out flat, whereas Revit uses
		/// them to slope the floor.
		/// </summary>
		public static Floor Create(Document document, IList<CurveLoop> profile, ElementId floorTypeId, ElementId levelId, bool isStructural, Line slopeArrow, double slope)
		{
			var floor = new Floor(document) { LevelId = levelId, Structural = isStructural, Profile = profile.ToList() };
			floor.ChangeTypeId(floorTypeId);
			return CreatedParameters.Give(floor);
		}
		public bool Structural { get; set; }
		public IList<CurveLoop> Profile { get; internal set; }
		public ElementId SketchId { get; internal set; } = ElementId.InvalidElementId;
		public double SpanDirectionAngle { get; set; }
		public FloorType FloorType { get => Document.GetElement(GetTypeId()) as FloorType; set => ChangeTypeId(value.Id); }
	}
	public class WallFoundation(Document document) : Element(document)
	{
		public static WallFoundation Create(Document document, ElementId typeId, ElementId wallId)
		{
			var f = new WallFoundation(document) { DependsOn = wallId };
			f.ChangeTypeId(typeId);
			return f;
		}
	}
	public class Opening(Document document) : Element(document) { }

	public class Family(Document document) : Element(document)
	{
		internal Document FamilyDocument;
		public Category FamilyCategory { get; set; }
		public ElementId FamilyCategoryId => FamilyCategory?.Id ?? ElementId.InvalidElementId;
		public StructuralMaterialType StructuralMaterialType { get; set; }
		public ISet<ElementId> GetFamilySymbolIds() =>
			new HashSet<ElementId>(new FilteredElementCollector(Document).OfClass(typeof(FamilySymbol)).Cast<FamilySymbol>().Where(s => s.FamilyId == Id).Select(s => s.Id));
	}
	public class FamilySymbol(Document document) : ElementType(document)
	{
		public ElementId FamilyId { get; set; } = ElementId.InvalidElementId;
		public Family Family => Document.GetElement(FamilyId) as Family;
		public bool IsActive { get; private set; }
		public void Activate() => IsActive = true;
	}
	public class FamilyInstance(Document document) : Element(document)
	{
		public FamilySymbol Symbol { get => Document.GetElement(GetTypeId()) as FamilySymbol; set => ChangeTypeId(value.Id); }
		public ElementId StructuralMaterialId { get; set; } = ElementId.InvalidElementId;
		public StructuralType StructuralType { get; internal set; }
		public Element Host { get; internal set; }
		public bool FacingFlipped { get; set; }
		public bool HandFlipped { get; set; }
		public XYZ FacingOrientation => GetTransform().BasisY;
		public XYZ HandOrientation => GetTransform().BasisX;
		/// <summary>
		/// The transform is built from Location alone and ignores FacingFlipped and HandFlipped,
		/// whereas in Revit a flipped instance's transform, and so FacingOrientation and
		/// HandOrientation, change with the flip.
		/// </summary>
		public Transform GetTransform()
		{
			var t = Transform.Identity;
			if (Location is LocationPoint p)
			{
				t = Transform.CreateRotation(XYZ.BasisZ, p.Rotation);
				t.Origin = p.Point;
			}
			else if (Location is LocationCurve c && c.Curve != null)
			{
				var x = (c.Curve.GetEndPoint(1) - c.Curve.GetEndPoint(0)).Normalize();
				t.Origin = c.Curve.GetEndPoint(0);
				if (System.Math.Abs(x.Z) < 0.999) { t.BasisX = x; t.BasisY = XYZ.BasisZ.CrossProduct(x).Normalize(); t.BasisZ = x.CrossProduct(t.BasisY); }
			}
			return t;
		}
	}

	public class SketchPlane(Document document) : Element(document)
	{
		Plane plane;
		public static SketchPlane Create(Document document, Plane plane) => new SketchPlane(document) { plane = plane };
		public Plane GetPlane() => plane;
	}
	public class Sketch(Document document) : Element(document)
	{
		public CurveArrArray Profile { get; internal set; } = new CurveArrArray();
		public SketchPlane SketchPlane { get; internal set; }
	}
	public class FamilyElementVisibility
	{
		public bool IsShownInMedium { get; set; } = true;
		public bool IsShownInFine { get; set; } = true;
	}
	public class GenericForm(Document document) : CombinableElement(document)
	{
		/// <summary>
		/// Returns a new object that is always shown in medium and fine, unlike Revit, which
		/// returns the visibility stored on the form.
		/// </summary>
		public FamilyElementVisibility GetVisibility() => new FamilyElementVisibility();
	}
	public class Extrusion(Document document) : GenericForm(document)
	{
		public Sketch Sketch { get; internal set; }
	}
	public class Sweep(Document document) : GenericForm(document)
	{
		public Sketch PathSketch { get; internal set; }
		public Sketch ProfileSketch { get; internal set; }
		public FamilySymbolProfile ProfileSymbol { get; internal set; }
	}
	public class SweepProfile { }
	public class FamilySymbolProfile : SweepProfile
	{
		public FamilySymbol Profile { get; set; }
	}
	public class CurveElement(Document document) : Element(document)
	{
		public Curve GeometryCurve { get; internal set; }
		public SketchPlane SketchPlane { get; internal set; }
	}
	public class ModelCurve(Document document) : CurveElement(document) { }
	public class ModelCurveArray : List<ModelCurve>
	{
		public int Size => Count;
		public void Append(ModelCurve c) => Add(c);
	}
	public class Group(Document document) : Element(document)
	{
		public IList<ElementId> MemberIds { get; internal set; } = new List<ElementId>();
	}
	public class CombinableElement(Document document) : Element(document) { }
	public class CombinableElementArray : List<CombinableElement>
	{
		public int Size => Count;
		public void Append(CombinableElement e) => Add(e);
	}
	public class GeomCombination(Document document) : Element(document) { }
	public class Dimension(Document document) : Element(document) { }
}
