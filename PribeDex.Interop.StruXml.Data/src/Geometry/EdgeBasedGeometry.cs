using System.Collections.Generic;
using System.Linq;

namespace PribeDex.Interop.StruXml.Data.Geometry
{
    /// <summary>
    /// Orientation and chaining of contours given as edge lists. A contour runs counter-clockwise
    /// about a normal when its Newell normal points the same way.
    /// </summary>
    public static class EdgeBasedGeometry
    {
        /// <summary>
        /// How two faces touch: Global when they share an edge run in opposite directions (their
        /// windings agree), Neighbors when a shared edge runs the same way (one face must be
        /// inverted), NoNeighbors when no edge is shared.
        /// </summary>
        public enum Neighborhood
        {
            Global,
            Neighbors,
            NoNeighbors
        }

        /// <summary>
        /// Whether the contour runs counter-clockwise about normal.
        /// </summary>
        public static bool RoundDirectionCorrectness(Point_type_3d normal, List<Edge_type> contour)
        {
            return SimpleRegion.Newell(contour) * normal > 0;
        }

        /// <summary>
        /// Turns the contour counter-clockwise about normal if it is an outer contour, clockwise
        /// if it is a hole.
        /// </summary>
        public static void OrderRegionContour(Point_type_3d normal, List<Edge_type> contour, bool outer)
        {
            if (RoundDirectionCorrectness(normal, contour) != outer)
                Invert(contour);
        }

        public static void InvertRegion(List<List<Edge_type>> region)
        {
            foreach (var contour in region)
                Invert(contour);
        }

        public static Neighborhood IsThereNeighborhood(List<List<Edge_type>> a, List<List<Edge_type>> b)
        {
            foreach (var ea in a.SelectMany(c => c).Where(e => e.Start != null))
            {
                foreach (var eb in b.SelectMany(c => c).Where(e => e.Start != null))
                {
                    if (ea.Start == eb.End && ea.End == eb.Start)
                        return Neighborhood.Global;
                    if (ea.Start == eb.Start && ea.End == eb.End)
                        return Neighborhood.Neighbors;
                }
            }
            return Neighborhood.NoNeighbors;
        }

        /// <summary>
        /// Reverses the run of the contour: each edge is turned round and the order reversed.
        /// </summary>
        internal static void Invert(List<Edge_type> contour)
        {
            foreach (var edge in contour)
                Reverse(edge);
            contour.Reverse();
        }

        internal static void Reverse(Edge_type edge)
        {
            if (edge.Type == Edgetype.Circle)
                edge.Normal = -edge.Normal;
            else if (edge.Type == Edgetype.Arc && edge.Point.Count == 1)
                edge.Invert();
            else
                edge.Point.Reverse();
        }

        /// <summary>
        /// Joins loose edges into closed contours, turning edges round where needed. A circle is a
        /// contour by itself; zero-length lines are dropped. Throws BadGeometryException for an open chain.
        /// </summary>
        internal static List<List<Edge_type>> Chain(IEnumerable<Edge_type> edges)
        {
            var rest = edges.Where(e => e.Type != Edgetype.Line || e.Start != e.End).ToList();
            var contours = new List<List<Edge_type>>();
            while (rest.Count > 0)
            {
                var contour = new List<Edge_type> { rest[0] };
                rest.RemoveAt(0);
                contours.Add(contour);
                if (contour[0].Type == Edgetype.Circle)
                    continue;
                while (contour[contour.Count - 1].End != contour[0].Start)
                {
                    var end = contour[contour.Count - 1].End;
                    int i = rest.FindIndex(e => e.Type != Edgetype.Circle && (e.Start == end || e.End == end));
                    if (i < 0)
                        throw new BadGeometryException("The edges do not form closed contours.");
                    if (rest[i].Start != end)
                        Reverse(rest[i]);
                    contour.Add(rest[i]);
                    rest.RemoveAt(i);
                }
            }
            return contours;
        }

        /// <summary>
        /// Points along the contour, the end of each edge left out (it starts the next one). Arcs
        /// given by centre and circles are sampled in eight steps.
        /// </summary>
        internal static List<Point_type_3d> Points(List<Edge_type> contour)
        {
            var points = new List<Point_type_3d>();
            foreach (var e in contour)
            {
                bool circle = e.Type == Edgetype.Circle;
                if (circle || (e.Type == Edgetype.Arc && e.Point.Count == 1))
                {
                    var x = e.X_axis ?? e.Normal.GetSimpleNormalVector();
                    double start = circle ? 0 : e.Start_angle.Value;
                    double span = circle ? Statics.PIx2 : Calculation.ReverseClockwiseAngle(start, e.End_angle.Value);
                    for (int k = 0; k < 8; k++)
                        points.Add(e.Point[0] + x.Rotated(e.Normal, start + span * k / 8) * e.Radius.Value);
                }
                else
                    points.AddRange(e.Point.Take(e.Point.Count - 1));
            }
            return points;
        }
    }
}
