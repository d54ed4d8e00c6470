// Stand-in for the Revit API (Autodesk.Revit.DB elements): plain in-memory elements, written from how PribeDex calls them.
using System.Collections.Generic;

namespace Autodesk.Revit.DB
{
	public class Material(Document document) : Element(document) { }
	public class PropertySetElement(Document document) : Element(document) { }
	public class View(Document document) : Element(document)
	{
		public ViewType ViewType { get; set; }
	}
	public enum ViewType { Undefined, FloorPlan, CeilingPlan, Elevation, ThreeD, Section, EngineeringPlan }
	public class ReferencePlane(Document document) : Element(document) { }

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
	public enum MaterialFunctionAssignment { None, Structure, Substrate, Insulation, Finish1, Finish2, Membrane, StructuralDeck }

	public class CompoundStructure
	{
		List<CompoundStructureLayer> layers = new List<CompoundStructureLayer>();
		public static CompoundStructure CreateSimpleCompoundStructure(IList<CompoundStructureLayer> layers) => new CompoundStructure { layers = new List<CompoundStructureLayer>(layers) };
		public IList<CompoundStructureLayer> GetLayers() => new List<CompoundStructureLayer>(layers);
		public void SetLayers(IList<CompoundStructureLayer> layers) => this.layers = new List<CompoundStructureLayer>(layers);
		public int LayerCount => layers.Count;
		public int StructuralMaterialIndex { get; set; } = -1;
		public double GetWidth() { double w = 0; foreach (var l in layers) w += l.Width; return w; }
	}

	public class HostObjAttributes(Document document) : ElementType(document)
	{
		CompoundStructure structure;
		public CompoundStructure GetCompoundStructure() => structure;
		public void SetCompoundStructure(CompoundStructure s) => structure = s;
	}
	public class WallType(Document document) : HostObjAttributes(document) { }
	public class FloorType(Document document) : HostObjAttributes(document) { }
	public class WallFoundationType(Document document) : ElementType(document) { }

	public class HostObject(Document document) : Element(document) { }
	public class Wall(Document document) : HostObject(document)
	{
		public WallType WallType { get => Document.GetElement(GetTypeId()) as WallType; set => ChangeTypeId(value.Id); }
	}
	public class Floor(Document document) : HostObject(document)
	{
		public FloorType FloorType { get => Document.GetElement(GetTypeId()) as FloorType; set => ChangeTypeId(value.Id); }
	}
	public class WallFoundation(Document document) : Element(document) { }

	public class FamilySymbol(Document document) : ElementType(document) { }
	public class FamilyInstance(Document document) : Element(document)
	{
		public FamilySymbol Symbol { get => Document.GetElement(GetTypeId()) as FamilySymbol; set => ChangeTypeId(value.Id); }
		public ElementId StructuralMaterialId { get; set; } = ElementId.InvalidElementId;
	}
}
