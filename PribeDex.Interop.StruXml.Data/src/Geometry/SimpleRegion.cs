using System;
using System.Collections.Generic;
using System.Linq;

namespace PribeDex.Interop.StruXml.Data.Geometry
{
    /// <summary>
    /// A planar region: Contours[0] is the outer contour, counter-clockwise about Normal; the
    /// holes follow, clockwise.
    /// </summary>
    public class SimpleRegion
    {
        public List<Contour_type> Contours { get; } = new List<Contour_type>();
        public Point_type_3d Normal { get; }

        public SimpleRegion(Point_type_3d normal)
        {
            Normal = normal;
        }

        /// <summary>
        /// Unit normal of the contour by Newell's method: the contour runs counter-clockwise
        /// about it.
        /// </summary>
        public static Point_type_3d GetNormal(List<Edge_type> contour)
        {
            return Newell(contour).Normalized();
        }

        /// <summary>
        /// Newell's vector of the contour's points; its length is twice the enclosed area.
        /// </summary>
        internal static Point_type_3d Newell(List<Edge_type> contour)
        {
            var points = EdgeBasedGeometry.Points(contour);
            var n = new Point_type_3d(0, 0, 0);
            for (int i = 0; i < points.Count; i++)
            {
                var a = points[i];
                var b = points[(i + 1) % points.Count];
                n.X += (a.Y - b.Y) * (a.Z + b.Z);
                n.Y += (a.Z - b.Z) * (a.X + b.X);
                n.Z += (a.X - b.X) * (a.Y + b.Y);
            }
            return n;
        }

        /// <summary>
        /// Chains the loose edges into closed contours and sorts them into regions: a contour
        /// inside an even number of others is an outer contour, the others are holes of the
        /// smallest outer contour around them. Without a normal, the largest contour's normal is
        /// used.
        /// </summary>
        public static List<SimpleRegion> GetRegions(List<Edge_type> edges, Point_type_3d normal = null)
        {
            var contours = EdgeBasedGeometry.Chain(edges);
            if (contours.Count == 0)
                return new List<SimpleRegion>();
            var newell = contours.Select(Newell).ToList();
            if (normal == null)
                normal = newell.OrderByDescending(v => v.Length()).First().Normalized();

            var matrix = QuadraticMatrix3.GetSystemByXZ(normal.GetSimpleNormalVector(), normal);
            var local = contours.Select(c => new ContourAssist(EdgeBasedGeometry.Points(c).Select(p => matrix * p).ToList())).ToList();
            var order = Enumerable.Range(0, contours.Count).OrderByDescending(i => Math.Abs(newell[i] * normal)).ToList();

            var regions = new List<SimpleRegion>();
            var outerOf = new Dictionary<int, SimpleRegion>();
            for (int k = 0; k < order.Count; k++)
            {
                int i = order[k];
                var around = order.Take(k).Where(j => Inside(local[i], local[j])).ToList();
                bool outer = around.Count % 2 == 0;
                EdgeBasedGeometry.OrderRegionContour(normal, contours[i], outer);
                var contour = new Contour_type { Edge = contours[i] };
                if (outer)
                {
                    outerOf[i] = new SimpleRegion(normal);
                    outerOf[i].Contours.Add(contour);
                    regions.Add(outerOf[i]);
                }
                else
                    outerOf[around.Last(outerOf.ContainsKey)].Contours.Add(contour);
            }
            return regions;
        }

        /// <summary>
        /// Most of the points of a lie inside b, so a contour touching b's border still counts.
        /// </summary>
        private static bool Inside(ContourAssist a, ContourAssist b)
        {
            return a.Contour.Count(l => ((Point_type_2d)l.Edge3D.First).IsInContour(b)) * 2 > a.Contour.Length;
        }
    }
}
