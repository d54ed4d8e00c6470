/*
 * Axis-aligned bounding box built from two corner points or by merging two boxes. Each constructor
 * orders coordinates into min and max, then stores the spans.
 */
using System;
using System.Runtime.Serialization;

namespace PribeDex.LinearMath {
	public struct Extents2 {
		/// <summary>
		/// Corners (3,1) and (1,4), in either order, give MinX 1, MaxX 3, MinY 1, MaxY 4, AbsX 2,
		/// AbsY 3.
		/// </summary>
		public Extents2(Point2D p0, Point2D p1) {
			this.MinX = Math.Min(p0.X, p1.X);
			this.MaxX = Math.Max(p0.X, p1.X);
			this.MinY = Math.Min(p0.Y, p1.Y);
			this.MaxY = Math.Max(p0.Y, p1.Y);
			this.AbsX = this.MaxX - this.MinX;
			this.AbsY = this.MaxY - this.MinY;
		}

		public Extents2(Vector2 p0, Vector2 p1) {
			this.MinX = Math.Min(p0.X, p1.X);
			this.MaxX = Math.Max(p0.X, p1.X);
			this.MinY = Math.Min(p0.Y, p1.Y);
			this.MaxY = Math.Max(p0.Y, p1.Y);
			this.AbsX = this.MaxX - this.MinX;
			this.AbsY = this.MaxY - this.MinY;
		}

		/// <summary>
		/// Union of two boxes: x-ranges [0,2] and [5,6] give MinX 0, MaxX 6, AbsX 6, spanning the
		/// gap.
		/// </summary>
		public Extents2(Extents2 p0, Extents2 p1) {
			this.MinX = Math.Min(p0.MinX, p1.MinX);
			this.MaxX = Math.Max(p0.MaxX, p1.MaxX);
			this.MinY = Math.Min(p0.MinY, p1.MinY);
			this.MaxY = Math.Max(p0.MaxY, p1.MaxY);
			this.AbsX = this.MaxX - this.MinX;
			this.AbsY = this.MaxY - this.MinY;
		}

		/// <summary>
		/// Zero when both corners share an X or Y coordinate.
		/// </summary>
		public double Area { get => this.AbsX * this.AbsY; }

		[DataMember(IsRequired = true, Name = "MinX")]
		public double MinX { get; }       // Bottom left
		[DataMember(IsRequired = true, Name = "MaxX")]
		public double MaxX { get; }       // Top right

		[DataMember(IsRequired = true, Name = "MinY")]
		public double MinY { get; }       // Bottom left
		[DataMember(IsRequired = true, Name = "MaxY")]
		public double MaxY { get; }       // Top right

		[DataMember(IsRequired = true, Name = "AbsX")]
		public double AbsX { get; }       // AbsX for convenience
		[DataMember(IsRequired = true, Name = "AbsY")]
		public double AbsY { get; }       // AbsY for convenience
	}
}
