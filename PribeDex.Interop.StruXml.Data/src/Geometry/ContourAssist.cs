using System.Collections.Generic;
using System.Linq;

namespace PribeDex.Interop.StruXml.Data.Geometry
{
    /// <summary>
    /// A closed polygon prepared for point-in-polygon tests in its XY plane.
    /// </summary>
    public class ContourAssist
    {
        public LineAssist[] Contour;
        public Rectangle BoundingRectangle;

        /// <summary>
        /// The polygon runs through the points in order and closes from the last to the first.
        /// </summary>
        public ContourAssist(IList<Point_type_3d> points)
        {
            Contour = points.Select((p, i) => new LineAssist(p, points[(i + 1) % points.Count])).ToArray();
            BoundingRectangle = new Rectangle
            {
                Min = new Point_type_2d(points.Min(p => p.X), points.Min(p => p.Y)),
                Max = new Point_type_2d(points.Max(p => p.X), points.Max(p => p.Y))
            };
        }

        public class Rectangle
        {
            public Point_type_2d Min;
            public Point_type_2d Max;

            /// <summary>
            /// Points on the border, within the distance accuracy, are inside.
            /// </summary>
            public bool Contains(Point_type_2d p)
            {
                return Statics.LessEqualByDistance(Min.X, p.X) && Statics.LessEqualByDistance(p.X, Max.X) &&
                       Statics.LessEqualByDistance(Min.Y, p.Y) && Statics.LessEqualByDistance(p.Y, Max.Y);
            }
        }
    }
}
