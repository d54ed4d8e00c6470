namespace PribeDex.LinearMath {
	public static class MathUtility {
		/// <summary>
		/// Projects a point onto free line
		/// </summary>
		/// <param name="point">Point to project on line</param>
		/// <param name="lineStart">Line's start</param>
		/// <param name="lineEnd">Line's end</param>
		/// <returns>Projected point on line</returns>
		public static Vector2 Project(Vector2 point, Vector2 lineStart, Vector2 lineEnd) {
			// Rows say the result's offset from lineStart along the line matches point's, and the
			// result lies on the line. Example: point (2,3), line (0,0)-(4,0) gives 4x = 8, 4y =
			// 0, so (2,0).
			var A = new Matrix2(lineEnd.X - lineStart.X, lineEnd.Y - lineStart.Y, lineStart.Y - lineEnd.Y, lineEnd.X - lineStart.X);
			// The result is not clamped to the segment, since the line is treated as unbounded.
			var b = new Vector2(-point.X * (lineEnd.X - lineStart.X) - point.Y * (lineEnd.Y - lineStart.Y), -lineStart.Y * (lineEnd.X - lineStart.X) + lineStart.X * (lineEnd.Y - lineStart.Y)).Negated;
			var x = Matrix2.Inverse(A) * b;

			return x;
		}

		/// <summary>
		/// Projects a point onto free line
		/// </summary>
		/// <param name="pointX">Point X-value to project on line</param>
		/// <param name="pointY">Point Y-value to project on line</param>
		/// <param name="lineStartX">Line's start X-value</param>
		/// <param name="lineStartY">Line's start Y-value</param>
		/// <param name="lineEndX">Line's end X-value</param>
		/// <param name="lineEndY">Line's end Y-value</param>
		/// <returns>Projected point on line</returns>
		public static Vector2 Project(double pointX, double pointY, double lineStartX, double lineStartY, double lineEndX, double lineEndY) {
			// Same system as the Vector2 overload, with the coordinates passed separately.
			var A = new Matrix2(lineEndX - lineStartX, lineEndY - lineStartY, lineStartY - lineEndY, lineEndX - lineStartX);
			var b = new Vector2(-pointX * (lineEndX - lineStartX) - pointY * (lineEndY - lineStartY), -lineStartY * (lineEndX - lineStartX) + lineStartX * (lineEndY - lineStartY)).Negated;
			var x = Matrix2.Inverse(A) * b;

			return x;
		}

		/// <summary>
		/// Projects a point onto free line
		/// </summary>
		/// <param name="point">Point to project on line</param>
		/// <param name="lineStart">Line's start</param>
		/// <param name="lineEnd">Line's end</param>
		/// <returns>Projected point on line</returns>
		public static Point2D Project(Point2D point, Point2D lineStart, Point2D lineEnd) {
			// Solved in Vector2 form, then cast back to Point2D on return.
			var A = new Matrix2(lineEnd.X - lineStart.X, lineEnd.Y - lineStart.Y, lineStart.Y - lineEnd.Y, lineEnd.X - lineStart.X);
			var b = new Vector2(-point.X * (lineEnd.X - lineStart.X) - point.Y * (lineEnd.Y - lineStart.Y), -lineStart.Y * (lineEnd.X - lineStart.X) + lineStart.X * (lineEnd.Y - lineStart.Y)).Negated;
			var x = Matrix2.Inverse(A) * b;

			return (Point2D)x;
		}

	}
}
