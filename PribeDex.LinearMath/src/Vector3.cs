/*
 * A mutable 3D vector with indexed access, subtraction, length and a signed angle in the XY plane,
 * next to a plain 3D point.
 */
using System;

namespace PribeDex.LinearMath {
	public struct Vector3 {
		public Vector3(double x, double y, double z) {
			this.X = x;
			this.Y = y;
			this.Z = z;
		}

		public double X { get; set; }
		public double Y { get; set; }
		public double Z { get; set; }

		public static Vector3 UnitX { get => new Vector3(1, 0, 0); }

		public double Length { get => Math.Sqrt(this.X * this.X + this.Y * this.Y + this.Z * this.Z); }

		public double this[int i] {
			// Any index other than 0, 1 or 2 throws ArgumentOutOfRangeException, on read and on
			// write.
			get => i == 0 ? this.X : i == 1 ? this.Y : i == 2 ? this.Z : throw new ArgumentOutOfRangeException(nameof(i));
			set {
				switch (i) {
					case 0: this.X = value; break;
					case 1: this.Y = value; break;
					case 2: this.Z = value; break;
					default: throw new ArgumentOutOfRangeException(nameof(i));
				}
			}
		}

		public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.X - b.X, a.Y - b.Y, a.Z - b.Z);

		/// <summary>
		/// Signed angle in radians, -π to π, that turns a onto b counter-clockwise about Z (in the XY plane).
		/// </summary>
		public static double Angle(Vector3 a, Vector3 b) {
			// Takes atan2 of the Z part of the cross product over the XY dot product: a = (1,0,0)
			// and b = (0,1,0) give atan2(1, 0) = π/2.
			return Math.Atan2(a.X * b.Y - a.Y * b.X, a.X * b.X + a.Y * b.Y);
		}
	}

	public struct Point3D {
		public Point3D(double x, double y, double z) {
			this.X = x;
			this.Y = y;
			this.Z = z;
		}

		public double X { get; set; }
		public double Y { get; set; }
		public double Z { get; set; }
	}
}
