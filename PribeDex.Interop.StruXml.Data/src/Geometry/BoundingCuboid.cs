/*
 * An axis-aligned box held as Min and Max corners. Most constructors start from an inverted box
 * and grow it through Expand overloads, which all end in Expand(X, Y, Z). Containment checks allow
 * the tolerance in Statics.LessEqualByDistance.
 */
using System;
using PribeDex.Interop.StruXml.Data;
using System.Collections.Generic;
using System.Linq;


namespace PribeDex.Interop.StruXml.Data.Geometry {
	
	public class BoundingCuboid
	{
		public Point_type_3d Min;
		public Point_type_3d Max;
		
		public BoundingCuboid(bool b = true)
		{
			// The inverted box makes the first expanded point become both Min and Max. Until a
			// point is added, every Size is negative.
			if (b) {
				this.Min = new Point_type_3d(double.MaxValue, double.MaxValue, double.MaxValue);
				this.Max = new Point_type_3d(double.MinValue, double.MinValue, double.MinValue); }
		}
		
		public BoundingCuboid(List<Point_type_3d> points) : this(true) {
			foreach (Point_type_3d p in points)
				this.Expand(p);
		}
		
		/// <summary>
		/// When max &lt; min by the point comparison, the whole corners are swapped, not each axis.
		/// New points are built so that in-place edits by Expand and Offset stay off the caller's
		/// arguments.
		/// </summary>
		public BoundingCuboid(Point_type_3d min, Point_type_3d max, bool checkPoints = false) {
			if (checkPoints && max < min) {
				this.Min = new Point_type_3d(max);
				this.Max = new Point_type_3d(min); }
			else {
				this.Min = new Point_type_3d(min);
				this.Max = new Point_type_3d(max); }
		}
		
		public BoundingCuboid(BoundingCuboid cuboid) : this(cuboid.Min, cuboid.Max) {
		}
		
		public BoundingCuboid(List<Edge_type> c) {
			this.Min = new Point_type_3d(double.MaxValue, double.MaxValue, double.MaxValue);
			this.Max = new Point_type_3d(double.MinValue, double.MinValue, double.MinValue);
			this.Expand(c);
		}
		
		public BoundingCuboid(List<LineAssist> c) {
			this.Min = new Point_type_3d(double.MaxValue, double.MaxValue, double.MaxValue);
			this.Max = new Point_type_3d(double.MinValue, double.MinValue, double.MinValue);
			this.Expand(c);
		}
		
		public BoundingCuboid(Contour_type c) {
			this.Min = new Point_type_3d(double.MaxValue, double.MaxValue, double.MaxValue);
			this.Max = new Point_type_3d(double.MinValue, double.MinValue, double.MinValue);
			foreach (Edge_type e in c.Edge)
				this.Expand(e);
		}
		
		public void Expand(double X, double Y, double Z) {
			// The checks are independent, not else-if, so on an inverted box one point sets both
			// corners. Example: empty box, Expand(1, 5, -2), then Expand(3, 0, 0) gives Min (1, 0,
			// -2) and Max (3, 5, 0).
			if (X < Min.X) { Min.X = X; }
			if (Y < Min.Y) { Min.Y = Y; }
			if (Z < Min.Z) { Min.Z = Z; }
			if (X > Max.X) { Max.X = X; }
			if (Y > Max.Y) { Max.Y = Y; }
			if (Z > Max.Z) { Max.Z = Z; }
		}
		
		/// <summary> Расширяет bounding cuboid вершинами point. </summary>
		public void Expand(Point_type_3d p) {
			this.Expand(p.X, p.Y, p.Z);
		}
		
		/// <summary> Расширяет bounding cuboid bc. </summary>
		public void Expand(BoundingCuboid bc) {
			this.Expand(bc.Min);
			this.Expand(bc.Max);
		}
		
		/// <summary> Расширяет bounding cuboid LineAssist'ом. </summary>
		public void Expand(LineAssist e) {
			this.Expand(e.Edge3D.First);
			this.Expand(e.Edge3D.Second);
		}
		
		/// <summary> Расширяет bounding cuboid Edge_type'ом. </summary>
		public void Expand(Edge_type e) {
			foreach (Point_type_3d p in e.Point)
				this.Expand(p);
		}
		
		public void Expand(List<LineAssist> c) {
			foreach (LineAssist e in c)
				this.Expand(e);
		}
		
		public void Expand(List<Edge_type> c) {
			foreach (Edge_type e in c)
				this.Expand(e);
		}
		
		/// <summary> Расширяет bounding cuboid, при отрицательных значениях значение уменьшается. </summary>
		public void Offset(double value) {
			// Moves both corners outward on every axis: 0.5 turns X [0, 2] into [-0.5, 2.5]. A
			// negative value larger than half a size leaves Min past Max.
			this.Min.X += -value;
			this.Min.Y += -value;
			this.Min.Z += -value;
			this.Max.X += value;
			this.Max.Y += value;
			this.Max.Z += value;
		}
		
		/// <summary> Геометрическо диагональ куба. </summary>
		public double Diagonal() {
			// Length of the vector from Min to Max.
			return Math.Sqrt(Math.Pow(this.Max.X-this.Min.X,2) + Math.Pow(this.Max.Y-this.Min.Y,2) + Math.Pow(this.Max.Z-this.Min.Z,2));
		}
		
		/// <summary> Входит ли в bounding cuboid точка p. </summary>
		public bool Contains(Point_type_3d p) {
			// Borders count as inside, within the tolerance.
			if ( Statics.LessEqualByDistance(this.Min.X, p.X) && Statics.LessEqualByDistance(p.X, this.Max.X) &&
			     Statics.LessEqualByDistance(this.Min.Y, p.Y) && Statics.LessEqualByDistance(p.Y, this.Max.Y) &&
			     Statics.LessEqualByDistance(this.Min.Z, p.Z) && Statics.LessEqualByDistance(p.Z, this.Max.Z) )
				return true;
			return false;
		}
		
		/// <summary> Входит ли в bounding cuboid bounding cuboid other. </summary>
		public bool Contains(BoundingCuboid other) {
			if ( Statics.LessEqualByDistance(this.Min.X, other.Min.X) && Statics.LessEqualByDistance(other.Max.X, this.Max.X) &&
			     Statics.LessEqualByDistance(this.Min.Y, other.Min.Y) && Statics.LessEqualByDistance(other.Max.Y, this.Max.Y) &&
			     Statics.LessEqualByDistance(this.Min.Z, other.Min.Z) && Statics.LessEqualByDistance(other.Max.Z, this.Max.Z) )
				return true;
			return false;
		}
		
		public bool IsSame(BoundingCuboid other) {
			// Uses the point type's == operator rather than the tolerance used by Contains.
			return this.Min == other.Min && this.Max == other.Max;
		}
		
		public void SetX(double d) {
			// Flattens the box to the plane X = d, so SizeX and Volume become 0.
			this.Min.X = d;
			this.Max.X = d;
		}
		
		public void SetY(double d) {
			this.Min.Y = d;
			this.Max.Y = d;
		}
		
		public void SetZ(double d) {
			this.Min.Z = d;
			this.Max.Z = d;
		}
		
		public double SizeX {
			get { return this.Max.X - this.Min.X; }
		}
		
		public double SizeY {
			get { return this.Max.Y - this.Min.Y; }
		}
		
		public double SizeZ {
			get { return this.Max.Z - this.Min.Z; }
		}
		
		public double Volume {
			// Negative or infinite on an inverted box that was never expanded.
			get { return this.SizeX * this.SizeY * this.SizeZ; }
		}
		
		public Point_type_3d Center {
			get { return (this.Min + this.Max)/2.0; }
		}
	}
	
}
