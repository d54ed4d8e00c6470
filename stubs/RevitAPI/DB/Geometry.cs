// Stand-in for the Revit API (Autodesk.Revit.DB geometry): plain vector arithmetic, written from how PribeDex calls it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.Revit.DB
{
	// Reference type with reference equality on purpose: callers use instances as dictionary keys.
	public class XYZ
	{
		const double Tolerance = 1e-9;
		public XYZ() { }
		public XYZ(double x, double y, double z) { X = x; Y = y; Z = z; }
		public double X { get; }
		public double Y { get; }
		public double Z { get; }
		public double this[int i] => i == 0 ? X : i == 1 ? Y : Z;
		public static XYZ Zero => new XYZ(0, 0, 0);
		public static XYZ BasisX => new XYZ(1, 0, 0);
		public static XYZ BasisY => new XYZ(0, 1, 0);
		public static XYZ BasisZ => new XYZ(0, 0, 1);
		public XYZ Add(XYZ o) => new XYZ(X + o.X, Y + o.Y, Z + o.Z);
		public XYZ Subtract(XYZ o) => new XYZ(X - o.X, Y - o.Y, Z - o.Z);
		public XYZ Multiply(double k) => new XYZ(X * k, Y * k, Z * k);
		public XYZ Divide(double k) => new XYZ(X / k, Y / k, Z / k);
		public XYZ Negate() => new XYZ(-X, -Y, -Z);
		public double DotProduct(XYZ o) => X * o.X + Y * o.Y + Z * o.Z;
		public XYZ CrossProduct(XYZ o) => new XYZ(Y * o.Z - Z * o.Y, Z * o.X - X * o.Z, X * o.Y - Y * o.X);
		public double TripleProduct(XYZ b, XYZ c) => DotProduct(b.CrossProduct(c));
		public double GetLength() => Math.Sqrt(DotProduct(this));
		public double DistanceTo(XYZ o) => Subtract(o).GetLength();
		public XYZ Normalize() { var l = GetLength(); return l < Tolerance ? Zero : Divide(l); }
		public bool IsZeroLength() => GetLength() < Tolerance;
		public bool IsAlmostEqualTo(XYZ o) => IsAlmostEqualTo(o, Tolerance);
		public bool IsAlmostEqualTo(XYZ o, double tolerance) => Math.Abs(X - o.X) <= tolerance && Math.Abs(Y - o.Y) <= tolerance && Math.Abs(Z - o.Z) <= tolerance;
		public double AngleTo(XYZ o)
		{
			var d = Normalize().DotProduct(o.Normalize());
			return Math.Acos(Math.Max(-1, Math.Min(1, d)));
		}
		public double AngleOnPlaneTo(XYZ right, XYZ normal)
		{
			var a = Math.Atan2(normal.DotProduct(CrossProduct(right)), DotProduct(right));
			return a < 0 ? a + 2 * Math.PI : a;
		}
		public static XYZ operator +(XYZ a, XYZ b) => a.Add(b);
		public static XYZ operator -(XYZ a, XYZ b) => a.Subtract(b);
		public static XYZ operator -(XYZ a) => a.Negate();
		public static XYZ operator *(XYZ a, double k) => a.Multiply(k);
		public static XYZ operator *(double k, XYZ a) => a.Multiply(k);
		public static XYZ operator /(XYZ a, double k) => a.Divide(k);
		public override string ToString() => FormattableString.Invariant($"({X:0.000000000}, {Y:0.000000000}, {Z:0.000000000})");
	}

	public class UV
	{
		public UV() { }
		public UV(double u, double v) { U = u; V = v; }
		public double U { get; }
		public double V { get; }
	}

	public class Transform
	{
		public Transform(Transform source)
		{
			Origin = source.Origin; BasisX = source.BasisX; BasisY = source.BasisY; BasisZ = source.BasisZ;
		}
		Transform() { }
		public XYZ Origin { get; set; } = XYZ.Zero;
		public XYZ BasisX { get; set; } = XYZ.BasisX;
		public XYZ BasisY { get; set; } = XYZ.BasisY;
		public XYZ BasisZ { get; set; } = XYZ.BasisZ;
		public static Transform Identity => new Transform();
		public static Transform CreateTranslation(XYZ v) => new Transform { Origin = v };
		public static Transform CreateRotation(XYZ axis, double angle) => CreateRotationAtPoint(axis, angle, XYZ.Zero);
		public static Transform CreateRotationAtPoint(XYZ axis, double angle, XYZ point)
		{
			var k = axis.Normalize();
			XYZ Rotate(XYZ v) => v * Math.Cos(angle) + k.CrossProduct(v) * Math.Sin(angle) + k * (k.DotProduct(v) * (1 - Math.Cos(angle)));
			var t = new Transform { BasisX = Rotate(XYZ.BasisX), BasisY = Rotate(XYZ.BasisY), BasisZ = Rotate(XYZ.BasisZ) };
			t.Origin = point - t.OfVector(point);
			return t;
		}
		public XYZ OfVector(XYZ v) => BasisX * v.X + BasisY * v.Y + BasisZ * v.Z;
		public XYZ OfPoint(XYZ p) => Origin + OfVector(p);
		public Transform Multiply(Transform right) => new Transform
		{
			Origin = OfPoint(right.Origin), BasisX = OfVector(right.BasisX), BasisY = OfVector(right.BasisY), BasisZ = OfVector(right.BasisZ)
		};
		public static Transform operator *(Transform left, Transform right) => left.Multiply(right);
		public Transform Inverse
		{
			get
			{
				var det = BasisX.TripleProduct(BasisY, BasisZ);
				var c0 = BasisY.CrossProduct(BasisZ) / det;
				var c1 = BasisZ.CrossProduct(BasisX) / det;
				var c2 = BasisX.CrossProduct(BasisY) / det;
				// rows of the inverse matrix are c0, c1, c2
				var t = new Transform
				{
					BasisX = new XYZ(c0.X, c1.X, c2.X), BasisY = new XYZ(c0.Y, c1.Y, c2.Y), BasisZ = new XYZ(c0.Z, c1.Z, c2.Z)
				};
				t.Origin = -t.OfVector(Origin);
				return t;
			}
		}
	}

	public class IntersectionResult
	{
		public XYZ XYZPoint { get; internal set; }
		public double Parameter { get; internal set; }
		public double Distance { get; internal set; }
	}

	public abstract class GeometryObject
	{
	}

	// Reference equality kept on purpose: callers use curves as dictionary keys.
	public abstract class Curve : GeometryObject
	{
		public bool IsBound { get; protected set; } = true;
		public abstract double Length { get; }
		public XYZ GetEndPoint(int index) => Evaluate(index == 0 ? 0 : 1, true);
		public abstract XYZ Evaluate(double parameter, bool normalized);
		public abstract IntersectionResult Project(XYZ point);
		public abstract IList<XYZ> Tessellate();
		public abstract Curve CreateTransformed(Transform transform);
		public abstract Curve CreateReversed();
		public bool IsEqual(Curve other) => GetType() == other.GetType() && Length.Equals(other.Length) &&
			GetEndPoint(0).IsAlmostEqualTo(other.GetEndPoint(0)) && GetEndPoint(1).IsAlmostEqualTo(other.GetEndPoint(1));
		public virtual double GetEndParameter(int index) => index == 0 ? 0 : Length;
		public Curve Clone() => CreateTransformed(Transform.Identity);
	}

	public class Line : Curve
	{
		XYZ start, end;
		Line() { }
		public XYZ Origin => start;
		public XYZ Direction => (end - start).Normalize();
		public static Line CreateBound(XYZ p0, XYZ p1)
		{
			// Rejects only endpoints equal within 1e-9, whereas Revit also rejects any line
			// shorter than the application's short-curve tolerance.
			if (p0.IsAlmostEqualTo(p1)) throw new Exceptions.ArgumentsInconsistentException("Curve length is too small.");
			return new Line { start = p0, end = p1 };
		}
		public static Line CreateUnbound(XYZ origin, XYZ direction) => new Line { start = origin, end = origin + direction.Normalize(), IsBound = false };
		public override double Length => IsBound ? start.DistanceTo(end) : double.PositiveInfinity;
		public override XYZ Evaluate(double parameter, bool normalized) =>
			normalized && IsBound ? start + (end - start) * parameter : start + Direction * parameter;
		public override IntersectionResult Project(XYZ point)
		{
			var t = (point - start).DotProduct(Direction);
			if (IsBound) t = Math.Max(0, Math.Min(Length, t));
			var p = start + Direction * t;
			return new IntersectionResult { XYZPoint = p, Parameter = t, Distance = p.DistanceTo(point) };
		}
		public override IList<XYZ> Tessellate() => new List<XYZ> { start, end };
		public override Curve CreateTransformed(Transform t) => new Line { start = t.OfPoint(start), end = t.OfPoint(end), IsBound = IsBound };
		public override Curve CreateReversed() => new Line { start = end, end = start, IsBound = IsBound };
	}

	public class Arc : Curve
	{
		double startAngle, endAngle;
		Arc() { }
		public XYZ Center { get; private set; }
		public double Radius { get; private set; }
		public XYZ XDirection { get; private set; }
		public XYZ YDirection { get; private set; }
		public XYZ Normal => XDirection.CrossProduct(YDirection);
		public static Arc Create(XYZ center, double radius, double startAngle, double endAngle, XYZ xAxis, XYZ yAxis) =>
			new Arc { Center = center, Radius = radius, startAngle = startAngle, endAngle = endAngle, XDirection = xAxis.Normalize(), YDirection = yAxis.Normalize() };
		public static Arc Create(Plane plane, double radius, double startAngle, double endAngle) =>
			Create(plane.Origin, radius, startAngle, endAngle, plane.XVec, plane.YVec);
		public static Arc Create(XYZ end0, XYZ end1, XYZ pointOnArc)
		{
			var a = end0 - end1;
			var b = pointOnArc - end1;
			var axb = a.CrossProduct(b);
			if (axb.IsZeroLength()) throw new Exceptions.ArgumentsInconsistentException("The points are collinear.");
			var center = end1 + (b * a.DotProduct(a) - a * b.DotProduct(b)).CrossProduct(axb) / (2 * axb.DotProduct(axb));
			var normal = (pointOnArc - end0).CrossProduct(end1 - end0).Normalize();
			var x = (end0 - center).Normalize();
			var arc = Create(center, center.DistanceTo(end0), 0, 0, x, normal.CrossProduct(x));
			arc.endAngle = arc.AngleOf(end1);
			return arc;
		}
		double AngleOf(XYZ p)
		{
			var v = p - Center;
			var a = Math.Atan2(v.DotProduct(YDirection), v.DotProduct(XDirection));
			return a <= 1e-12 ? a + 2 * Math.PI : a;
		}
		public override double Length => Radius * (endAngle - startAngle);
		public override double GetEndParameter(int index) => index == 0 ? startAngle : endAngle;
		public override XYZ Evaluate(double parameter, bool normalized)
		{
			var a = normalized ? startAngle + (endAngle - startAngle) * parameter : parameter;
			return Center + XDirection * (Radius * Math.Cos(a)) + YDirection * (Radius * Math.Sin(a));
		}
		public override IntersectionResult Project(XYZ point)
		{
			var a = AngleOf(point);
			if (a > 2 * Math.PI - 1e-12 && startAngle == 0) a = 0;
			a = Math.Max(startAngle, Math.Min(endAngle, a));
			var p = Evaluate(a, false);
			return new IntersectionResult { XYZPoint = p, Parameter = a, Distance = p.DistanceTo(point) };
		}
		public override IList<XYZ> Tessellate()
		{
			var n = Math.Max(2, (int)Math.Ceiling((endAngle - startAngle) / (Math.PI / 36)));
			return Enumerable.Range(0, n + 1).Select(i => Evaluate((double)i / n, true)).ToList();
		}
		public override Curve CreateTransformed(Transform t)
		{
			var x = t.OfVector(XDirection);
			return new Arc { Center = t.OfPoint(Center), Radius = Radius * x.GetLength(), startAngle = startAngle, endAngle = endAngle, XDirection = x.Normalize(), YDirection = t.OfVector(YDirection).Normalize() };
		}
		public override Curve CreateReversed() => new Arc
		{
			Center = Center, Radius = Radius, XDirection = XDirection, YDirection = -YDirection, startAngle = -endAngle, endAngle = -startAngle
		};
	}

	public class Plane
	{
		Plane() { }
		public XYZ Origin { get; private set; }
		public XYZ Normal => XVec.CrossProduct(YVec);
		public XYZ XVec { get; private set; }
		public XYZ YVec { get; private set; }
		public static Plane CreateByOriginAndBasis(XYZ origin, XYZ basisX, XYZ basisY) => new Plane { Origin = origin, XVec = basisX.Normalize(), YVec = basisY.Normalize() };
		public static Plane CreateByNormalAndOrigin(XYZ normal, XYZ origin)
		{
			var n = normal.Normalize();
			var x = (Math.Abs(n.Z) < 0.9 ? XYZ.BasisZ : XYZ.BasisX).CrossProduct(n).Normalize();
			return CreateByOriginAndBasis(origin, x, n.CrossProduct(x));
		}
		public double Distance(Plane other) => Math.Abs((other.Origin - Origin).DotProduct(Normal));
	}

	public class Options
	{
		public bool ComputeReferences { get; set; }
		public bool IncludeNonVisibleObjects { get; set; }
		public ViewDetailLevel DetailLevel { get; set; } = ViewDetailLevel.Medium;
		public View View { get; set; }
	}

	public enum ViewDetailLevel { Coarse, Medium, Fine }

	public class GeometryElement : GeometryObject, IEnumerable<GeometryObject>
	{
		readonly List<GeometryObject> objects;
		public GeometryElement(IEnumerable<GeometryObject> objects = null) { this.objects = objects?.ToList() ?? new List<GeometryObject>(); }
		public IEnumerator<GeometryObject> GetEnumerator() => objects.GetEnumerator();
		public GeometryElement GetTransformed(Transform transform) =>
			new GeometryElement(objects.Select(o => o is Curve c ? c.CreateTransformed(transform) : o));
		/// <summary>
		/// Only Curve objects are measured, by their tessellation points, so solids and nested
		/// instances are left out, whereas Revit's box covers all of the element's geometry.
		/// </summary>
		public BoundingBoxXYZ GetBoundingBox() => BoundingBoxXYZ.Of(objects.OfType<Curve>().SelectMany(c => c.Tessellate()));
		IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
	}

	public class GeometryInstance : GeometryObject
	{
		public GeometryInstance(GeometryElement symbolGeometry, Transform transform) { SymbolGeometry = symbolGeometry; Transform = transform; }
		public GeometryElement SymbolGeometry { get; }
		public Transform Transform { get; }
		/// <summary>
		/// Returns the symbol geometry unchanged, without applying Transform, unlike Revit, which
		/// gives the geometry moved by the instance's transform.
		/// </summary>
		public GeometryElement GetInstanceGeometry() => new GeometryElement(SymbolGeometry);
	}

	public class Edge : GeometryObject
	{
		public Edge(Curve curve) { Curve = curve; }
		internal Curve Curve { get; }
		public Curve AsCurve() => Curve;
		public IList<XYZ> Tessellate() => Curve.Tessellate();
		/// <summary>
		/// The face argument is ignored and the edge's own curve comes back as it is, whereas Revit
		/// orients the curve to follow the given face.
		/// </summary>
		public Curve AsCurveFollowingFace(Face face) => Curve;
	}

	public class EdgeArray : IEnumerable<Edge>
	{
		readonly List<Edge> items = new List<Edge>();
		public int Size => items.Count;
		public bool IsEmpty => items.Count == 0;
		public Edge get_Item(int i) => items[i];
		public void Append(Edge e) => items.Add(e);
		public IEnumerator<Edge> GetEnumerator() => items.GetEnumerator();
		IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
	}

	public class EdgeArrayArray : IEnumerable<EdgeArray>
	{
		readonly List<EdgeArray> items = new List<EdgeArray>();
		public int Size => items.Count;
		public bool IsEmpty => items.Count == 0;
		public EdgeArray get_Item(int i) => items[i];
		[System.Runtime.CompilerServices.IndexerName("Items")] public EdgeArray this[int i] => items[i];
		public void Append(EdgeArray e) => items.Add(e);
		public IEnumerator<EdgeArray> GetEnumerator() => items.GetEnumerator();
		IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
	}

	public abstract class Face : GeometryObject
	{
		public EdgeArrayArray EdgeLoops { get; } = new EdgeArrayArray();
		public double Area { get; set; }
		public abstract XYZ ComputeNormal(UV point);
		public Reference Reference { get; set; }
		public IList<CurveLoop> GetEdgesAsCurveLoops() => EdgeLoops.Select(loop => CurveLoop.Create(loop.Select(e => e.AsCurve()).ToList())).ToList();
		public abstract Transform ComputeDerivatives(UV point);
	}

	public class PlanarFace : Face
	{
		public PlanarFace(XYZ origin, XYZ normal) { Origin = origin; FaceNormal = normal.Normalize(); }
		public XYZ Origin { get; }
		public XYZ FaceNormal { get; }
		public XYZ XVector => (Math.Abs(FaceNormal.Z) < 0.9 ? XYZ.BasisZ : XYZ.BasisX).CrossProduct(FaceNormal).Normalize();
		public XYZ YVector => FaceNormal.CrossProduct(XVector);
		public override XYZ ComputeNormal(UV point) => FaceNormal;
		public override Transform ComputeDerivatives(UV point)
		{
			var t = Transform.Identity;
			t.Origin = Origin + XVector * point.U + YVector * point.V; t.BasisX = XVector; t.BasisY = YVector; t.BasisZ = FaceNormal;
			return t;
		}
	}

	public class FaceArray : IEnumerable<Face>
	{
		readonly List<Face> items = new List<Face>();
		public int Size => items.Count;
		public bool IsEmpty => items.Count == 0;
		public Face get_Item(int i) => items[i];
		[System.Runtime.CompilerServices.IndexerName("Items")] public Face this[int i] => items[i];
		public void Append(Face f) => items.Add(f);
		public IEnumerator<Face> GetEnumerator() => items.GetEnumerator();
		IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
	}

	public class Solid : GeometryObject
	{
		public FaceArray Faces { get; } = new FaceArray();
		public EdgeArray Edges { get; } = new EdgeArray();
		public double Volume { get; set; }
		public bool IsElementGeometry { get; set; }
	}
}

namespace Autodesk.Revit.DB
{
	public class Ellipse : Curve
	{
		double start, end;
		Ellipse() { }
		public XYZ Center { get; private set; }
		public double RadiusX { get; private set; }
		public double RadiusY { get; private set; }
		public XYZ XDirection { get; private set; }
		public XYZ YDirection { get; private set; }
		public XYZ Normal => XDirection.CrossProduct(YDirection);
		public static Curve CreateCurve(XYZ center, double radiusX, double radiusY, XYZ xDirection, XYZ yDirection, double startParameter, double endParameter) =>
			new Ellipse { Center = center, RadiusX = radiusX, RadiusY = radiusY, XDirection = xDirection.Normalize(), YDirection = yDirection.Normalize(), start = startParameter, end = endParameter };
		public override double Length
		{
			// The length is that of the 72-segment polyline from Tessellate, so it falls slightly
			// short of the true ellipse length that Revit gives.
			get { var p = Tessellate(); return p.Zip(p.Skip(1), (a, b) => a.DistanceTo(b)).Sum(); }
		}
		public override double GetEndParameter(int index) => index == 0 ? start : end;
		public override XYZ Evaluate(double parameter, bool normalized)
		{
			var a = normalized ? start + (end - start) * parameter : parameter;
			return Center + XDirection * (RadiusX * Math.Cos(a)) + YDirection * (RadiusY * Math.Sin(a));
		}
		public override IntersectionResult Project(XYZ point)
		{
			// Picks the nearest of 361 evenly spaced parameters rather than the exact closest
			// point that Revit finds.
			var best = Enumerable.Range(0, 361).Select(i => start + (end - start) * i / 360.0).OrderBy(a => Evaluate(a, false).DistanceTo(point)).First();
			var p = Evaluate(best, false);
			return new IntersectionResult { XYZPoint = p, Parameter = best, Distance = p.DistanceTo(point) };
		}
		public override IList<XYZ> Tessellate() => Enumerable.Range(0, 73).Select(i => Evaluate(i / 72.0, true)).ToList();
		public override Curve CreateTransformed(Transform t) =>
			new Ellipse { Center = t.OfPoint(Center), RadiusX = RadiusX, RadiusY = RadiusY, XDirection = t.OfVector(XDirection), YDirection = t.OfVector(YDirection), start = start, end = end };
		public override Curve CreateReversed() =>
			new Ellipse { Center = Center, RadiusX = RadiusX, RadiusY = RadiusY, XDirection = XDirection, YDirection = -YDirection, start = -end, end = -start };
	}

	public class Point : GeometryObject
	{
		Point() { }
		public XYZ Coord { get; private set; }
		public static Point Create(XYZ coord) => new Point { Coord = coord };
	}

	public class BoundingBoxXYZ
	{
		public XYZ Min { get; set; } = XYZ.Zero;
		public XYZ Max { get; set; } = XYZ.Zero;
		public Transform Transform { get; set; } = Transform.Identity;
		internal static BoundingBoxXYZ Of(IEnumerable<XYZ> points)
		{
			var p = points.ToList();
			if (p.Count == 0) return null;
			return new BoundingBoxXYZ
			{
				Min = new XYZ(p.Min(q => q.X), p.Min(q => q.Y), p.Min(q => q.Z)),
				Max = new XYZ(p.Max(q => q.X), p.Max(q => q.Y), p.Max(q => q.Z))
			};
		}
	}

	public class Reference
	{
		public Reference(Element element) { ElementId = element.Id; }
		public ElementId ElementId { get; }
	}

	public class CurveArray : IEnumerable<Curve>
	{
		readonly List<Curve> items = new List<Curve>();
		public int Size => items.Count;
		public bool IsEmpty => items.Count == 0;
		public Curve get_Item(int i) => items[i];
		[System.Runtime.CompilerServices.IndexerName("Items")] public Curve this[int i] { get => items[i]; set => items[i] = value; }
		public void Append(Curve c) => items.Add(c);
		public void Insert(Curve c, int index) => items.Insert(index, c);
		public void Clear() => items.Clear();
		public IEnumerator<Curve> GetEnumerator() => items.GetEnumerator();
		IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
	}

	public class CurveArrArray : IEnumerable<CurveArray>
	{
		readonly List<CurveArray> items = new List<CurveArray>();
		public int Size => items.Count;
		public bool IsEmpty => items.Count == 0;
		public CurveArray get_Item(int i) => items[i];
		[System.Runtime.CompilerServices.IndexerName("Items")] public CurveArray this[int i] => items[i];
		public void Append(CurveArray c) => items.Add(c);
		public IEnumerator<CurveArray> GetEnumerator() => items.GetEnumerator();
		IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
	}

	public class CurveLoop : IEnumerable<Curve>
	{
		List<Curve> curves = new List<Curve>();
		/// <summary>
		/// The curves are copied without any check that they join end to end, whereas Revit throws
		/// when the curves are not contiguous.
		/// </summary>
		public static CurveLoop Create(IList<Curve> curves) => new CurveLoop { curves = curves.ToList() };
		public void Append(Curve curve) => curves.Add(curve);
		public void Transform(Transform transform) => curves = curves.Select(c => c.CreateTransformed(transform)).ToList();
		public void Flip() { curves.Reverse(); curves = curves.Select(c => c.CreateReversed()).ToList(); }
		/// <summary>
		/// Gives null for fewer than three tessellation points or a zero Newell normal and never
		/// checks that the loop is planar, whereas Revit throws when the loop has no plane.
		/// </summary>
		public Plane GetPlane()
		{
			var pts = curves.SelectMany(c => c.Tessellate()).ToList();
			if (pts.Count < 3) return null;
			var o = pts[0];
			var n = XYZ.Zero;
			for (int i = 0; i < pts.Count; i++) n = n + pts[i].CrossProduct(pts[(i + 1) % pts.Count]); // Newell
			if (n.IsZeroLength()) return null;
			var x = (pts.FirstOrDefault(p => !p.IsAlmostEqualTo(o)) ?? o) - o;
			n = n.Normalize();
			x = (x - n * x.DotProduct(n)).Normalize();
			return Plane.CreateByOriginAndBasis(o, x, n.CrossProduct(x));
		}
		public IEnumerator<Curve> GetEnumerator() => curves.GetEnumerator();
		IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
	}

	public enum BooleanOperationsType { Union, Difference }

	public static class BooleanOperationsUtils
	{
		// No solid modeller here: a union keeps both volumes, a difference the first one's volume minus the second.
		public static Solid ExecuteBooleanOperation(Solid solid0, Solid solid1, BooleanOperationsType type)
		{
			var result = new Solid();
			foreach (var f in solid0.Faces) result.Faces.Append(f);
			if (type == BooleanOperationsType.Union) foreach (var f in solid1.Faces) result.Faces.Append(f);
			result.Volume = type == BooleanOperationsType.Union ? solid0.Volume + solid1.Volume : type == BooleanOperationsType.Difference ? Math.Max(0, solid0.Volume - solid1.Volume) : Math.Min(solid0.Volume, solid1.Volume);
			return result;
		}
	}

	public static class GeometryCreationUtilities
	{
		/// <summary>
		/// Only a bottom and a top face are built, with edge loops on the bottom alone and no side
		/// faces, whereas Revit returns a closed solid with all its faces and edges.
		/// </summary>
		public static Solid CreateExtrusionGeometry(IList<CurveLoop> profileLoops, XYZ extrusionDir, double extrusionDist)
		{
			var solid = new Solid();
			var plane = profileLoops[0].GetPlane();
			var n = plane?.Normal ?? extrusionDir.Normalize();
			var area = 0.0;
			foreach (var loop in profileLoops)
			{
				var pts = loop.SelectMany(c => c.Tessellate()).ToList();
				var a = XYZ.Zero;
				for (int i = 0; i < pts.Count; i++) a = a + pts[i].CrossProduct(pts[(i + 1) % pts.Count]);
				area += a.DotProduct(n) / 2 * (loop == profileLoops[0] ? 1 : -1);
			}
			area = Math.Abs(area);
			var bottom = new PlanarFace(plane?.Origin ?? XYZ.Zero, -extrusionDir) { Area = area };
			var top = new PlanarFace((plane?.Origin ?? XYZ.Zero) + extrusionDir.Normalize() * extrusionDist, extrusionDir) { Area = area };
			foreach (var loop in profileLoops)
			{
				var edges = new EdgeArray();
				foreach (var c in loop) { edges.Append(new Edge(c)); solid.Edges.Append(new Edge(c)); }
				bottom.EdgeLoops.Append(edges);
			}
			solid.Faces.Append(bottom);
			solid.Faces.Append(top);
			solid.Volume = area * Math.Abs(extrusionDir.Normalize().DotProduct(n)) * extrusionDist;
			return solid;
		}
	}
}
