// Stand-in for the Revit API (Autodesk.Revit.DB.Structure): analytical model, loads, supports and rebar kept in memory.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.Revit.DB.Structure
{
	public enum StructuralType { Beam, Brace, Column, Footing }
	public enum StructuralMaterialType { Steel, Concrete, Wood, PrecastConcrete, Aluminum }
	public enum AnalyticalStructuralRole
	{
		StructuralRoleUnset, StructuralRoleBeam, StructuralRoleColumn, StructuralRoleMember, StructuralRoleTruss, StructuralRoleGirder,
		StructuralRoleFloor, StructuralRoleWall, StructuralRolePanel
	}
	public enum AnalyticalFixityState { Fixed, Released }
	public enum AnalyticalCurveSelector { WholeCurve, StartPoint, EndPoint }
	public enum AnalyticalCurveType { RawCurves, ActiveCurves }
	public enum AnalyticalAlignmentMethod { Projection, Manual, GeometricLocation, VolumeCenter }
	public enum SurfaceElementProjectionZ { Top, Bottom, Average, HostFace, ManualArbitrary }
	public enum AnalyzeAs { NotApplicable, SlabOneWay }
	public enum BoundaryConditionsType { Point, Line, Area }
	public enum TranslationRotationValue { Fixed, Release, Spring }
	public enum ReleaseType { UserDefined }
	public enum LoadCaseCategory { None, Dead }
	public enum LoadCombinationState { Serviceability }
	public enum RebarStyle { StirrupTie }
	public enum RebarHookOrientation { Right = -1, Left = 1 }
	public enum RebarFreeFormValidationResult { Success }

	public class AnalyticalModelSelector
	{
		public AnalyticalModelSelector() { }
		public AnalyticalModelSelector(Curve curve) { Curve = curve; }
		public Curve Curve { get; }
		public AnalyticalCurveSelector CurveSelector { get; set; }
	}

	public class ReleaseConditions
	{
		public ReleaseConditions(bool start, bool fx, bool fy, bool fz, bool mx, bool my, bool mz)
		{
			Start = start; Fx = fx; Fy = fy; Fz = fz; Mx = mx; My = my; Mz = mz;
		}
		public bool Start { get; }
		public bool Fx { get; }
		public bool Fy { get; }
		public bool Fz { get; }
		public bool Mx { get; }
		public bool My { get; }
		public bool Mz { get; }
	}

	public class AnalyticalElement(Document document) : Element(document)
	{
		internal Curve Curve;
		public ElementId MaterialId { get; set; } = ElementId.InvalidElementId;
		public AnalyticalStructuralRole StructuralRole { get; set; }
		public Curve GetCurve() => Curve;
		public bool IsSingleCurve() => Curve != null;
		public virtual Transform GetTransform() => Transform.Identity;
		/// <summary>
		/// The selector is ignored in this stub, so each call refers to the whole element; Revit
		/// returns a reference to the selected end point or curve.
		/// </summary>
		public Reference GetReference(AnalyticalModelSelector selector) => new Reference(this);
	}

	public class AnalyticalMember(Document document) : AnalyticalElement(document)
	{
		readonly List<ReleaseConditions> releases = new List<ReleaseConditions>();
		readonly ReleaseType[] releaseTypes = new ReleaseType[2];
		public static AnalyticalMember Create(Document document, Curve curve) => new AnalyticalMember(document) { Curve = curve };
		public ElementId SectionTypeId { get; set; } = ElementId.InvalidElementId;
		public double CrossSectionRotation { get; set; }
		public IList<ReleaseConditions> GetReleaseConditions() => releases.ToList();
		public void SetReleaseConditions(ReleaseConditions conditions)
		{
			releases.RemoveAll(r => r.Start == conditions.Start);
			releases.Add(conditions);
		}
		public void SetReleaseType(bool start, ReleaseType type) => releaseTypes[start ? 0 : 1] = type;
		public ReleaseType GetReleaseType(bool start) => releaseTypes[start ? 0 : 1];
		public override Transform GetTransform()
		{
			var t = Transform.Identity;
			if (Curve == null) return t;
			var x = (Curve.GetEndPoint(1) - Curve.GetEndPoint(0)).Normalize();
			var up = Math.Abs(x.Z) > 0.999 ? XYZ.BasisX : XYZ.BasisZ;
			var y = up.CrossProduct(x).Normalize();
			t.Origin = Curve.GetEndPoint(0); t.BasisX = x; t.BasisY = y; t.BasisZ = x.CrossProduct(y);
			return t;
		}
	}

	public class AnalyticalSurfaceBase(Document document) : AnalyticalElement(document)
	{
		internal CurveLoop OuterContour;
		public CurveLoop GetOuterContour() => OuterContour;
	}

	public class AnalyticalPanel(Document document) : AnalyticalSurfaceBase(document)
	{
		public static AnalyticalPanel Create(Document document, CurveLoop loop) => new AnalyticalPanel(document) { OuterContour = loop };
		public double Thickness { get; set; }
		public override Transform GetTransform()
		{
			var t = Transform.Identity;
			var plane = OuterContour?.GetPlane();
			if (plane == null) return t;
			t.Origin = plane.Origin; t.BasisX = plane.XVec; t.BasisY = plane.YVec; t.BasisZ = plane.Normal;
			return t;
		}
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

	public class AnalyticalOpening(Document document) : AnalyticalSurfaceBase(document)
	{
		public static AnalyticalOpening Create(Document document, CurveLoop loop, ElementId panelId) =>
			new AnalyticalOpening(document) { OuterContour = loop, DependsOn = panelId };
	}

	public class AnalyticalLinkType(Document document) : ElementType(document)
	{
		public AnalyticalFixityState TranslationX { get; set; }
		public AnalyticalFixityState TranslationY { get; set; }
		public AnalyticalFixityState TranslationZ { get; set; }
		public AnalyticalFixityState RotationX { get; set; }
		public AnalyticalFixityState RotationY { get; set; }
		public AnalyticalFixityState RotationZ { get; set; }
	}

	public class AnalyticalLink(Document document) : Element(document)
	{
		public static bool IsValidHub(Document document, ElementId hubId) => document.GetElement(hubId) is Hub;
		public static AnalyticalLink Create(Document document, ElementId typeId, ElementId startHubId, ElementId endHubId)
		{
			var link = new AnalyticalLink(document) { StartHubId = startHubId, EndHubId = endHubId };
			link.ChangeTypeId(typeId);
			(document.GetElement(startHubId) as Hub)?.ConnectedElementIds.Add(link.Id);
			(document.GetElement(endHubId) as Hub)?.ConnectedElementIds.Add(link.Id);
			return link;
		}
		public ElementId StartHubId { get; private set; }
		public ElementId EndHubId { get; private set; }
		public XYZ Start => (Document.GetElement(StartHubId) as Hub)?.GetOrigin();
		public XYZ End => (Document.GetElement(EndHubId) as Hub)?.GetOrigin();
	}

	public class BoundaryConditions(Document document) : Element(document)
	{
		internal BoundaryConditionsType Type;
		internal Curve Curve;
		internal IList<CurveLoop> Loops = new List<CurveLoop>();
		public BoundaryConditionsType GetBoundaryConditionsType() => Type;
		public XYZ Point { get; internal set; }
		public Curve GetCurve() => Curve;
		public IList<CurveLoop> GetLoops() => Loops;
		public ElementId HostElementId { get; internal set; } = ElementId.InvalidElementId;
	}

	public class LoadNature(Document document) : Element(document)
	{
		public static LoadNature Create(Document document, string name) => new LoadNature(document) { Name = name };
	}

	public class LoadCase(Document document) : Element(document)
	{
		public static LoadCase Create(Document document, string name, ElementId natureId, LoadCaseCategory category) =>
			new LoadCase(document) { Name = name, NatureId = natureId, SubcategoryId = category == LoadCaseCategory.Dead ? new ElementId(DeadSubcategory) : ElementId.InvalidElementId };
		const long DeadSubcategory = -2005211;
		public static LoadCase Create(Document document, string name, ElementId natureId, ElementId subcategoryId) =>
			new LoadCase(document) { Name = name, NatureId = natureId, SubcategoryId = subcategoryId };
		public ElementId NatureId { get; set; } = ElementId.InvalidElementId;
		public ElementId SubcategoryId { get; set; } = ElementId.InvalidElementId;
	}

	public class LoadComponent
	{
		public LoadComponent(ElementId loadCaseOrCombinationId, double factor) { LoadCaseOrCombinationId = loadCaseOrCombinationId; Factor = factor; }
		public ElementId LoadCaseOrCombinationId { get; set; }
		public double Factor { get; set; }
	}

	public class LoadCombination(Document document) : Element(document)
	{
		IList<LoadComponent> components = new List<LoadComponent>();
		public static LoadCombination Create(Document document, string name) => new LoadCombination(document) { Name = name };
		public IList<LoadComponent> GetComponents() => components.ToList();
		public void SetComponents(IList<LoadComponent> value) => components = value.ToList();
		public LoadCombinationState State { get; set; }
	}

	public class LoadBase(Document document) : Element(document)
	{
		public ElementId LoadCaseId { get; set; } = ElementId.InvalidElementId;
		public string LoadCaseName => Document.GetElement(LoadCaseId)?.Name ?? "";
		public ElementId HostElementId { get; internal set; } = ElementId.InvalidElementId;
		public AnalyticalElement HostElement => Document.GetElement(HostElementId) as AnalyticalElement;
		public bool IsHosted => HostElementId != ElementId.InvalidElementId;
	}

	public class PointLoadType(Document document) : ElementType(document) { }
	public class LineLoadType(Document document) : ElementType(document) { }
	public class AreaLoadType(Document document) : ElementType(document) { }

	public class PointLoad(Document document) : LoadBase(document)
	{
		/// <summary>
		/// The load type and sketch plane are ignored in this stub; Revit applies them to the new
		/// load.
		/// </summary>
		public static PointLoad Create(Document document, XYZ point, XYZ force, XYZ moment, PointLoadType symbol, SketchPlane plane) =>
			CreatedParameters.Give(new PointLoad(document) { Point = point, ForceVector = force, MomentVector = moment });
		public XYZ Point { get; set; }
		public XYZ ForceVector { get; set; }
		public XYZ MomentVector { get; set; }
	}

	public class LineLoad(Document document) : LoadBase(document)
	{
		public static LineLoad Create(Document document, XYZ start, XYZ end, XYZ force, XYZ moment, LineLoadType symbol, SketchPlane plane) =>
			CreatedParameters.Give(new LineLoad(document) { StartPoint = start, EndPoint = end, ForceVector1 = force, ForceVector2 = force, MomentVector1 = moment, MomentVector2 = moment });
		public static LineLoad Create(Document document, AnalyticalModelSurface host, int curveIndex, XYZ force, XYZ moment, LineLoadType symbol)
		{
			var curve = host.GetCurves(AnalyticalCurveType.ActiveCurves)[curveIndex];
			var load = Create(document, curve.GetEndPoint(0), curve.GetEndPoint(1), force, moment, symbol, null);
			load.HostElementId = host.Id;
			return load;
		}
		public static LineLoad Create(Document document, AnalyticalModelStick host, XYZ force, XYZ moment, LineLoadType symbol)
		{
			var curve = host.GetCurve();
			var load = Create(document, curve.GetEndPoint(0), curve.GetEndPoint(1), force, moment, symbol, null);
			load.HostElementId = host.Id;
			return load;
		}
		public static LineLoad Create(Document document, ElementId hostElemId, XYZ force, XYZ moment, LineLoadType symbol)
		{
			var curve = ((AnalyticalElement)document.GetElement(hostElemId)).GetCurve();
			var load = Create(document, curve.GetEndPoint(0), curve.GetEndPoint(1), force, moment, symbol, null);
			load.HostElementId = hostElemId;
			return load;
		}
		public XYZ StartPoint { get; set; }
		public XYZ EndPoint { get; set; }
		public XYZ ForceVector1 { get; set; }
		public XYZ ForceVector2 { get; set; }
		public XYZ MomentVector1 { get; set; }
		public XYZ MomentVector2 { get; set; }
		public bool IsProjected { get; set; }
		public Curve GetCurve() => Line.CreateBound(StartPoint, EndPoint);
	}

	public class AreaLoad(Document document) : LoadBase(document)
	{
		IList<XYZ> refPoints = new List<XYZ>();
		public static AreaLoad Create(Document document, IList<CurveLoop> loops, IList<XYZ> forces, IList<int> refPointCurveIndexes, IList<int> refPointCurveEnds, AreaLoadType symbol)
		{
			var load = CreatedParameters.Give(new AreaLoad(document) { Loops = loops });
			load.SetForces(forces);
			load.refPoints = refPointCurveIndexes.Select((c, i) => loops[0].ElementAt(c).GetEndPoint(refPointCurveEnds[i])).ToList();
			return load;
		}
		public static AreaLoad Create(Document document, AnalyticalModelSurface host, XYZ force, AreaLoadType symbol)
		{
			var loops = new List<CurveLoop> { CurveLoop.Create(host.GetCurves(AnalyticalCurveType.ActiveCurves)) };
			var load = Create(document, loops, new List<XYZ> { force }, new List<int> { 0 }, new List<int> { 0 }, symbol);
			load.HostElementId = host.Id;
			return load;
		}
		public static AreaLoad Create(Document document, ElementId hostElemId, XYZ force, AreaLoadType symbol)
		{
			var loops = new List<CurveLoop> { ((AnalyticalSurfaceBase)document.GetElement(hostElemId)).GetOuterContour() };
			var load = Create(document, loops, new List<XYZ> { force }, new List<int> { 0 }, new List<int> { 0 }, symbol);
			load.HostElementId = hostElemId;
			return load;
		}
		void SetForces(IList<XYZ> forces)
		{
			ForceVector1 = forces[0];
			ForceVector2 = forces.Count > 1 ? forces[1] : forces[0];
			ForceVector3 = forces.Count > 2 ? forces[2] : forces[0];
		}
		internal IList<CurveLoop> Loops;
		public XYZ ForceVector1 { get; set; }
		public XYZ ForceVector2 { get; set; }
		public XYZ ForceVector3 { get; set; }
		public int NumRefPoints => refPoints.Count;
		public XYZ GetRefPoint(int index) => refPoints[index];
	}

	public class Connector
	{
		internal Connector(Element owner) { Owner = owner; }
		public Element Owner { get; }
		public ConnectorSet AllRefs { get; } = new ConnectorSet();
	}
	public class ConnectorSet : List<Connector>
	{
		public int Size => Count;
		public bool IsEmpty => Count == 0;
	}
	public class ConnectorManager
	{
		public ConnectorSet Connectors { get; } = new ConnectorSet();
	}

	public class Hub(Document document) : Element(document)
	{
		public XYZ Origin { get; set; }
		public bool HasOrigin() => Origin != null;
		public XYZ GetOrigin() => Origin;
		public IList<ElementId> ConnectedElementIds { get; } = new List<ElementId>();
		public ConnectorManager GetHubConnectorManager()
		{
			var own = new Connector(this);
			foreach (var id in ConnectedElementIds) own.AllRefs.Add(new Connector(Document.GetElement(id)));
			var manager = new ConnectorManager();
			manager.Connectors.Add(own);
			return manager;
		}
	}

	public class RebarBarType(Document document) : ElementType(document)
	{
		public static RebarBarType Create(Document document) => new RebarBarType(document);
		public static ElementId CreateDefaultRebarBarType(Document document) => Create(document).Id;
		public double BarDiameter { get; set; }
		public double StandardHookBendDiameter { get; set; }
		public double StirrupTieBendDiameter { get; set; }
	}

	public class RebarHookType(Document document) : ElementType(document) { }

	public class RebarCoverType(Document document) : ElementType(document)
	{
		public static RebarCoverType Create(Document document, string name, double coverDistance) => new RebarCoverType(document) { Name = name, CoverDistance = coverDistance };
		public double CoverDistance { get; set; }
	}

	public class RebarShapeDrivenAccessor
	{
		/// <summary>
		/// The body is empty in this stub, so the layout arguments are ignored and the rebar's
		/// curves stay as created; in Revit this call lays the shape-driven set out as the given
		/// number of bars at the given spacing.
		/// </summary>
		public void SetLayoutAsNumberWithSpacing(int numberOfBarPositions, double spacing, bool barsOnNormalSide, bool includeFirstBar, bool includeLastBar) { }
	}

	public class Rebar(Document document) : Element(document)
	{
		public IList<Curve> Curves { get; private set; }
		public static Rebar CreateFreeForm(Document document, RebarBarType barType, Element host, IList<IList<Curve>> curves, out RebarFreeFormValidationResult error)
		{
			// This stub always reports Success and never checks the curves; Revit validates the
			// free-form curves and reports the outcome through this out parameter.
			error = RebarFreeFormValidationResult.Success;
			var rebar = new Rebar(document) { DependsOn = host.Id, Curves = curves.SelectMany(c => c).ToList() };
			rebar.ChangeTypeId(barType.Id);
			return rebar;
		}
		/// <summary>
		/// Style, hook types and orientations, normal and the shape flags are all ignored in this
		/// stub, which only keeps the curves and the host; Revit uses them to match or create a
		/// rebar shape with hooks.
		/// </summary>
		public static Rebar CreateFromCurves(Document document, RebarStyle style, RebarBarType barType, RebarHookType startHook, RebarHookType endHook,
			Element host, XYZ norm, IList<Curve> curves, RebarHookOrientation startHookOrient, RebarHookOrientation endHookOrient, bool useExistingShapeIfPossible, bool createNewShape)
		{
			var rebar = new Rebar(document) { DependsOn = host.Id, Curves = curves.ToList() };
			rebar.ChangeTypeId(barType.Id);
			return rebar;
		}
		public RebarShapeDrivenAccessor GetShapeDrivenAccessor() => new RebarShapeDrivenAccessor();
	}

	public class AreaReinforcementType(Document document) : ElementType(document)
	{
		public static ElementId CreateDefaultAreaReinforcementType(Document document) => new AreaReinforcementType(document).Id;
	}

	public class AreaReinforcement(Document document) : Element(document)
	{
		/// <summary>
		/// Only the host and the area reinforcement type are kept in this stub; the boundary
		/// curves, major direction, bar type and hook type are ignored, while Revit builds the
		/// reinforcement from them.
		/// </summary>
		public static AreaReinforcement Create(Document document, Element hostElement, IList<Curve> curveArray, XYZ majorDirection,
			ElementId areaReinforcementTypeId, ElementId rebarBarTypeId, ElementId rebarHookTypeId)
		{
			var r = new AreaReinforcement(document) { DependsOn = hostElement.Id };
			r.ChangeTypeId(areaReinforcementTypeId);
			return r;
		}
		/// <summary>
		/// This stub only deletes the system and returns its own id; in Revit, removing the system
		/// leaves its individual rebar in place and returns the ids of those rebar.
		/// </summary>
		public static IList<ElementId> RemoveAreaReinforcementSystem(Document document, AreaReinforcement system)
		{
			document.Delete(system.Id);
			return new List<ElementId> { system.Id };
		}
	}
}

namespace Autodesk.Revit.DB
{
	using Autodesk.Revit.DB.Structure;

	// Revit 2015-era analytical model; the add-in names it with only Autodesk.Revit.DB imported.
	public class AnalyticalModel(Document document) : Element(document)
	{
		internal ElementId ElementId = ElementId.InvalidElementId;
		internal List<Curve> Curves = new List<Curve>();
		internal XYZ Point;
		public ElementId GetElementId() => ElementId;
		public Curve GetCurve() => Curves.Count == 1 ? Curves[0] : null;
		/// <summary>
		/// The curve type is ignored in this stub, so raw and active curves are the same list;
		/// Revit can return different curves for each.
		/// </summary>
		public IList<Curve> GetCurves(AnalyticalCurveType curveType) => Curves.ToList();
		public XYZ GetPoint() => Point ?? Curves.FirstOrDefault()?.GetEndPoint(0);
		public bool IsSingleCurve() => Curves.Count == 1;
		public bool IsSinglePoint() => Point != null;
		/// <summary>
		/// This stub gives NotApplicable for every element, whereas Revit reports the analysis
		/// setting of the element.
		/// </summary>
		public AnalyzeAs GetAnalyzeAs() => AnalyzeAs.NotApplicable;
		public Reference GetReference(AnalyticalModelSelector selector) => new Reference(this);
		public Transform GetLocalCoordinateSystem()
		{
			var t = Transform.Identity;
			if (GetCurve() is Curve c)
			{
				var x = (c.GetEndPoint(1) - c.GetEndPoint(0)).Normalize();
				var up = Math.Abs(x.Z) > 0.999 ? XYZ.BasisX : XYZ.BasisZ;
				t.Origin = c.GetEndPoint(0); t.BasisX = x; t.BasisY = up.CrossProduct(x).Normalize(); t.BasisZ = x.CrossProduct(t.BasisY);
			}
			return t;
		}
	}
	public class AnalyticalModelStick(Document document) : AnalyticalModel(document) { }
	public class AnalyticalModelColumn(Document document) : AnalyticalModelStick(document) { }
	public class AnalyticalModelSurface(Document document) : AnalyticalModel(document)
	{
		public AnalyticalAlignmentMethod AlignmentMethod { get; set; }
		public SurfaceElementProjectionZ ProjectionZ { get; set; }
		public int GetCurveIndex(Curve curve) => Curves.IndexOf(curve);
	}
}
