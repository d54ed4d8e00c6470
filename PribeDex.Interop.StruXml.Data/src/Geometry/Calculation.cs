using System;
using System.Collections.Generic;
using System.Linq;

namespace PribeDex.Interop.StruXml.Data.Geometry
{
    /// <summary>
    /// Angle helpers. Angles are in radians and run counter-clockwise ("reverse clockwise").
    /// </summary>
    public static class Calculation
    {
        /// <summary>
        /// Wraps the angle into 0..2*PI, e.g. -PI/2 becomes 3*PI/2.
        /// </summary>
        public static void AngleIn2Pi(ref double angle)
        {
            angle %= Statics.PIx2;
            if (angle < 0)
                angle += Statics.PIx2;
            if (angle >= Statics.PIx2)
                angle -= Statics.PIx2;
        }

        /// <summary>
        /// Counter-clockwise turn from the angle "from" to the angle "to", in 0..2*PI. A turn
        /// within the angle accuracy of a full circle counts as 0, so 0 and 2*PI are the same
        /// angle.
        /// </summary>
        public static double ReverseClockwiseAngle(double from, double to)
        {
            double angle = to - from;
            AngleIn2Pi(ref angle);
            return Statics.PIx2 - angle <= Statics.AngleAccuracy ? 0 : angle;
        }

        /// <summary>
        /// Counter-clockwise turn from vector a to vector b in the XY plane, in 0..2*PI.
        /// </summary>
        public static double ReverseClockwiseAngle(Point_type_2d a, Point_type_2d b)
        {
            return ReverseClockwiseAngle(Math.Atan2(a.Y, a.X), Math.Atan2(b.Y, b.X));
        }

        /// <summary>
        /// Whether angle lies on the counter-clockwise range from start to end; both ends count
        /// as inside.
        /// </summary>
        public static bool IsAngleOnAngleRange(double angle, double start, double end)
        {
            return ReverseClockwiseAngle(start, angle) <= ReverseClockwiseAngle(start, end) + Statics.AngleAccuracy;
        }

        public static bool AngleEqual(double a, double b)
        {
            return ReverseClockwiseAngle(a, b) <= Statics.AngleAccuracy;
        }

        /// <summary>
        /// The middle of the counter-clockwise range from start to end, e.g. 3*PI/2 and PI/2 give 0.
        /// </summary>
        public static double AngleAverage(double start, double end)
        {
            double angle = start + ReverseClockwiseAngle(start, end) / 2;
            AngleIn2Pi(ref angle);
            return angle;
        }

        /// <summary>
        /// The direction's angle from the global X axis, in 0..2*PI.
        /// </summary>
        public static double NormalAngle(Point_type_2d direction)
        {
            return ReverseClockwiseAngle(new Point_type_2d(1, 0), direction);
        }

        /// <summary>
        /// The angle at point c of the triangle a, b, c, in 0..PI.
        /// </summary>
        public static double AngleOnC(Point_type_3d a, Point_type_3d b, Point_type_3d c)
        {
            double cos = (a - c).Normalized() * (b - c).Normalized();
            return Math.Acos(Math.Max(-1, Math.Min(1, cos)));
        }

        public static Point_type_3d GetCentroid(List<Point_type_3d> points)
        {
            return new Point_type_3d(points.Average(p => p.X), points.Average(p => p.Y), points.Average(p => p.Z));
        }

        /// <summary>
        /// Rotation of localY about the bar axis xAxis, measured counter-clockwise from the
        /// default local y of a bar (the simple normal of the axis), as Bar_part_type does.
        /// </summary>
        public static double GetYRotation(Point_type_3d xAxis, Point_type_3d localY)
        {
            var defaultY = xAxis.GetSimpleNormalVector();
            var matrix = QuadraticMatrix3.GetSystemByXZ(defaultY, xAxis);
            return ReverseClockwiseAngle(matrix * defaultY, matrix * localY);
        }

        /// <summary>
        /// Copies of the edges, multiplied by the matrix and then moved by move.
        /// </summary>
        public static IEnumerable<Edge_type> Transform(QuadraticMatrix3 matrix, Point_type_3d move, IEnumerable<Edge_type> edges)
        {
            foreach (var edge in edges)
            {
                var result = matrix * edge;
                result.Move(move);
                yield return result;
            }
        }
    }
}
