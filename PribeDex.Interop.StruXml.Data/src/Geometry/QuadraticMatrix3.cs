using System.Linq;

namespace PribeDex.Interop.StruXml.Data.Geometry
{
    /// <summary>
    /// 3x3 matrix stored as its rows. With the axes of a local system as rows, m * p gives p in
    /// local coordinates and m.Transpose() * p turns local coordinates back to global ones.
    /// </summary>
    public class QuadraticMatrix3
    {
        public Point_type_3d X { get; }
        public Point_type_3d Y { get; }
        public Point_type_3d Z { get; }

        public QuadraticMatrix3(Point_type_3d x, Point_type_3d y, Point_type_3d z)
        {
            X = new Point_type_3d(x);
            Y = new Point_type_3d(y);
            Z = new Point_type_3d(z);
        }

        public QuadraticMatrix3(double xx, double xy, double xz, double yx, double yy, double yz, double zx, double zy, double zz)
            : this(new Point_type_3d(xx, xy, xz), new Point_type_3d(yx, yy, yz), new Point_type_3d(zx, zy, zz))
        {
        }

        /// <summary>
        /// Orthonormal right-handed system whose X axis is x; Z is z made perpendicular to x, and
        /// Y = Z × X.
        /// </summary>
        public static QuadraticMatrix3 GetSystemByXZ(Point_type_3d x, Point_type_3d z)
        {
            var ex = x.Normalized();
            var ey = (z % ex).Normalized();
            return new QuadraticMatrix3(ex, ey, ex % ey);
        }

        public QuadraticMatrix3 Transpose()
        {
            return new QuadraticMatrix3(X.X, Y.X, Z.X, X.Y, Y.Y, Z.Y, X.Z, Y.Z, Z.Z);
        }

        public static Point_type_3d operator *(QuadraticMatrix3 m, Point_type_3d p)
        {
            return new Point_type_3d(m.X * p, m.Y * p, m.Z * p);
        }

        /// <summary>
        /// A new edge with the points, normal and x axis multiplied; type, radius and angles are
        /// kept.
        /// </summary>
        public static Edge_type operator *(QuadraticMatrix3 m, Edge_type e)
        {
            return new Edge_type
            {
                Type = e.Type,
                Radius = e.Radius,
                Start_angle = e.Start_angle,
                End_angle = e.End_angle,
                Point = e.Point.Select(p => m * p).ToList(),
                Normal = e.Normal == null ? null : m * e.Normal,
                X_axis = e.X_axis == null ? null : m * e.X_axis
            };
        }

        public static Contour_type operator *(QuadraticMatrix3 m, Contour_type c)
        {
            return new Contour_type { Edge = c.Edge.Select(e => m * e).ToList() };
        }
    }
}
