/*
 * Value types for 2D linear algebra: vectors and points made of two doubles, an explicit cast from
 * Vector2 to Point2D, and an immutable 2x2 matrix that can be inverted and multiplied with a
 * vector.
 */
namespace PribeDex.LinearMath {
	public struct Vector2 {
		public Vector2(double x, double y) {
			this.X = x;
			this.Y = y;
		}

		public double X { get; set; }
		public double Y { get; set; }

		public Vector2 Negated { get => new Vector2(-this.X, -this.Y); }

		public static explicit operator Point2D(Vector2 v) => new Point2D(v.X, v.Y);
	}

	public struct Point2D {
		public Point2D(double x, double y) {
			this.X = x;
			this.Y = y;
		}

		public double X { get; set; }
		public double Y { get; set; }
	}

	/// <summary>
	/// Row-major 2x2 matrix: | A B |
	///                       | C D |
	/// </summary>
	public struct Matrix2 {
		public Matrix2(double a, double b, double c, double d) {
			this.A = a;
			this.B = b;
			this.C = c;
			this.D = d;
		}

		public double A { get; }
		public double B { get; }
		public double C { get; }
		public double D { get; }

		public static Matrix2 Inverse(Matrix2 m) {
			// Divides the adjugate by the determinant: |2 0; 0 4| has det 8 and gives |0.5 0; 0
			// 0.25|. A zero determinant gives infinities or NaN, not an exception.
			var det = m.A * m.D - m.B * m.C;
			return new Matrix2(m.D / det, -m.B / det, -m.C / det, m.A / det);
		}

		public static Vector2 operator *(Matrix2 m, Vector2 v) => new Vector2(m.A * v.X + m.B * v.Y, m.C * v.X + m.D * v.Y);
	}
}
