/*
 * Converts Revit geometry, parameters and analytical elements into the StruXml data model, and
 * holds the geometric helpers that conversion needs. Curves become Edge_type arrays, and every
 * position passes through ToPoint3D, which turns Revit's internal feet into meters. Contour
 * helpers (ToContour, ToContours, GetContours) build on ToEdge. Level helpers sort the given
 * levels by elevation on each call and need a non-empty list. The additional-data and GUID lookups
 * read or write the Identity entity through AnalyticalSchemas.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;
using PribeDex.Interop.StruXml.Data.Geometry;
using PribeDex.Interop.StruXml.Revit.SchemaData;
using PribeDex.Interop.StruXml.Data;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.UI;

namespace PribeDex.Interop.StruXml.Revit
{
    /// <summary>
    /// Stateless extension methods. Methods that return Point_type_3d or Edge_type work in meters,
    /// and methods that return XYZ, elevations or offsets stay in Revit feet.
    /// </summary>
    public static class RevitExtensions
    {
        /// <summary>
        /// Converts one curve to edges. A Line gives one straight edge and an Arc gives one arc
        /// edge. Any other curve is tessellated into a chain of straight segments.
        /// </summary>
        public static Edge_type[] ToEdge(this Curve curve)
        {
            // The Line and Arc branches return before the tessellation fallback, so only other
            // curve types are approximated.
            if (curve is Line)
	        {
                var revitLine = curve as Line;
                return new Edge_type[]
                {
                   Edge_type.CreateLine(ToPoint3D(revitLine.GetEndPoint(0)), ToPoint3D(revitLine.GetEndPoint(1)))
                };
	        }
            else if (curve is Arc)
            {
                var revitArc = curve as Arc;
                var start = ToPoint3D(revitArc.GetStart());
                var center = ToPoint3D(revitArc.Center);

                // The start direction is the unit vector from the center to the arc's start point.
                // Both points are already in meters, and normalizing removes the unit.
                var startVector = (start - center).Normalized();
                // The arc's sweep is the span between its end parameters. It is passed to
                // CreateArc with 0 as the starting value.
                var angle = revitArc.GetEndParameter(1) - revitArc.GetEndParameter(0);
                // The normal is a direction, not a position, so it is not scaled to meters. The
                // radius is a length, so it is converted.
                var arc = Edge_type.CreateArc(center, ToPoint3D(revitArc.Normal, convertToMeters: false), startVector, Extensions.FeetToMeter(revitArc.Radius), 0, angle);
                return new Edge_type[] { arc };
	        }

            // Any exception thrown here, including one from Tessellate, is rethrown as
            // InvalidOperationException naming the curve's runtime type.
            try
            {
                // NURBS aproximene len lomenou ciarou

                var pointsRevit = curve.Tessellate();

                // Each segment joins tessellated points two indexes apart, skipping the point in
                // between. With 5 points (0..4) this gives 0-2 and 2-4. With 6 points it gives 0-2
                // and 2-4, and the block below adds 4-5.
                List<Edge_type> result = new List<Edge_type>(pointsRevit.Count / 2);
                for (int i = 2; i < pointsRevit.Count; i += 2)
                {
                    Point_type_3d start = ToPoint3D(pointsRevit[i - 2]);
                    Point_type_3d end = ToPoint3D(pointsRevit[i]);

                    result.Add(new Edge_type { Point = new List<Point_type_3d> { start, end } });
                }

                // With an even count, the stepping loop stops at the second-to-last point, so this
                // step adds a final segment that reaches the curve's end. With 2 points the loop
                // never runs and this gives the single segment 0-1. With 0 points the index is
                // negative, and the exception ends in the catch below.
                if (pointsRevit.Count % 2 == 0)
                {
                    Point_type_3d start = ToPoint3D(pointsRevit[pointsRevit.Count - 2]);
                    Point_type_3d end = ToPoint3D(pointsRevit[pointsRevit.Count - 1]);

                    result.Add(new Edge_type { Point = new List<Point_type_3d> { start, end } });
                }

                return result.ToArray();
            }
            catch
            {
                throw new InvalidOperationException($"Model contains unsupported geometry: {curve.GetType().Name}");
            }
               
        }

        /// <summary>
        /// Same as ToEdge, except that arcs are not kept as arc edges. Every curve that is not a
        /// Line, arcs included, is tessellated into straight segments.
        /// </summary>
        public static Edge_type[] ToStraightEdge(this Curve curve)
        {
            if (curve is Line)
            {
                var revitLine = curve as Line;
                return new Edge_type[]
                {
                   Edge_type.CreateLine(ToPoint3D(revitLine.GetEndPoint(0)), ToPoint3D(revitLine.GetEndPoint(1)))
                };
            }

            try
            {
                // NURBS aproximene len lomenou ciarou

                var pointsRevit = curve.Tessellate();

                // The segment pairing is the same as in ToEdge: points i-2 to i, then a closing
                // segment to the last point when the count is even.
                List<Edge_type> result = new List<Edge_type>(pointsRevit.Count / 2);
                for (int i = 2; i < pointsRevit.Count; i += 2)
                {
                    Point_type_3d start = ToPoint3D(pointsRevit[i - 2]);
                    Point_type_3d end = ToPoint3D(pointsRevit[i]);

                    result.Add(new Edge_type { Point = new List<Point_type_3d> { start, end } });
                }

                if (pointsRevit.Count % 2 == 0)
                {
                    Point_type_3d start = ToPoint3D(pointsRevit[pointsRevit.Count - 2]);
                    Point_type_3d end = ToPoint3D(pointsRevit[pointsRevit.Count - 1]);

                    result.Add(new Edge_type { Point = new List<Point_type_3d> { start, end } });
                }

                return result.ToArray();
            }
            catch
            {
                throw new InvalidOperationException($"Model contains unsupported geometry: {curve.GetType().Name}");
            }

        }

        /// <summary>
        /// Produces the edges of the curve traversed from its end back to its start. Downstream
        /// edge order and direction are therefore the mirror of ToEdge.
        /// </summary>
        public static Edge_type[] ToEdgeReversed(this Curve curve)
        {
            if (curve is Line)
            {
                var revitLine = curve as Line;
                return new Edge_type[]
                {
                   Edge_type.CreateLine(ToPoint3D(revitLine.GetEndPoint(1)), ToPoint3D(revitLine.GetEndPoint(0)))
                };
            }
            else if (curve is Arc)
            {
                // The arc now starts at the Revit arc's end point. The normal is negated below, so
                // turning through the same sweep traces the same arc backwards.
                var revitArc = curve as Arc;
                var start = ToPoint3D(revitArc.GetEnd());
                var center = ToPoint3D(revitArc.Center);

                var startVector = (start - center).Normalized();
                var angle = revitArc.GetEndParameter(1) - revitArc.GetEndParameter(0);
                var arc = Edge_type.CreateArc(center, ToPoint3D(revitArc.Normal.Negate(), convertToMeters: false), startVector, Extensions.FeetToMeter(revitArc.Radius), 0, angle);
                return new Edge_type[] { arc };
	        }

            try
            {
                // NURBS aproximene len lomenou ciarou

                var pointsRevit = curve.Tessellate().ToList();

                // Pairing follows ToEdge. For 4 points, forward segments 0-2 and 2-3 become 2-0
                // and 3-2, and the Reverse below orders them 3-2, 2-0.
                List<Edge_type> result = new List<Edge_type>(pointsRevit.Count / 2);
                for (int i = 2; i < pointsRevit.Count; i += 2)
                {
                    Point_type_3d start = ToPoint3D(pointsRevit[i - 2]);
                    Point_type_3d end = ToPoint3D(pointsRevit[i]);

                    // Each segment's points are swapped, and the segment list is reversed below so
                    // the chain runs from the end to the start.
                    result.Add(new Edge_type { Point = new List<Point_type_3d> { end, start } });
                }

                if (pointsRevit.Count % 2 == 0)
                {
                    Point_type_3d start = ToPoint3D(pointsRevit[pointsRevit.Count - 2]);
                    Point_type_3d end = ToPoint3D(pointsRevit[pointsRevit.Count - 1]);

                    result.Add(new Edge_type { Point = new List<Point_type_3d> { end, start } });
                }

                result.Reverse();

                return result.ToArray();
            }
            catch
            {
                throw new InvalidOperationException($"Model contains unsupported geometry: {curve.GetType().Name}");
            }
               
        }

        /// <summary>
        /// Revit XYZ values are in feet. By default each coordinate is converted to meters. Pass
        /// convertToMeters: false for direction vectors, which must keep their unit length.
        /// </summary>
        public static Point_type_3d ToPoint3D(this XYZ value, bool convertToMeters = true)
        {
            if (convertToMeters)
            {
                var x = Extensions.FeetToMeter(value.X);
                var y = Extensions.FeetToMeter(value.Y);
                var z = Extensions.FeetToMeter(value.Z);

                return new Point_type_3d(x,y,z);
            }
            else
            {
                return new Point_type_3d(value.X, value.Y, value.Z);
            }
        }

        /// <summary>
        /// Copies the element's parameter set into a list sorted by parameter name, so the output
        /// order does not depend on Revit's set order.
        /// </summary>
        public static List<Parameter> ParametersToList(this Element element)
        {
            List<Parameter> parameterList = new List<Parameter>();
            foreach (Parameter parameter in element.Parameters)
            {
                parameterList.Add(parameter);
            }
            return parameterList.OrderBy(q => q.Definition.Name).ToList();
        }

        public static List<string> ParameterNames(this Element element)
        {
            List<string> parameterList = new List<string>();
            foreach (Parameter parameter in element.Parameters)
            {
                parameterList.Add(parameter.Definition.Name);
            }
            return parameterList.OrderBy(q => q).ToList();
        }

        /// <summary>
        /// Pairs each parameter name with its text value, sorted by name. When AsString gives null
        /// (non-string storage), the value falls back to the formatted AsValueString, which may
        /// itself still be null.
        /// </summary>
        public static List<Pair<string, string>> ParameterNamesAndValues(this Element element)
        {
            List<Pair<string, string>> parameterList = new List<Pair<string, string>>();
            foreach (Parameter parameter in element.Parameters)
            {
                var value = parameter.AsString();
                if (value == null)
                    value = parameter.AsValueString();
                parameterList.Add(new Pair<string, string>(parameter.Definition.Name, value));
            }
            return parameterList.OrderBy(q => q.First).ToList();
        }

        /// <summary>
        /// Flattens the sorted name/value pairs into display strings of the form "name - value".
        /// </summary>
        public static List<string> ParameterNamesAndValues2(this Element element)
        {
            return element.ParameterNamesAndValues().Select(x => x.First + " - " + x.Second).ToList();
        }

        public static double Length(this XYZ value)
        {
            return Math.Sqrt(value.X * value.X + value.Y * value.Y + value.Z * value.Z);
        }

        /// <summary>
        /// Divides each component by the Euclidean length. A zero-length vector gives 0/0, so every
        /// component becomes NaN.
        /// </summary>
        public static XYZ Normalized(this XYZ value)
        {
            var len = Length(value);
            return new XYZ(value.X / len, value.Y / len, value.Z / len);
        }

        /// <summary>
        /// Per-axis box test: each coordinate may differ by up to DistanceAccuracyFeet. This is
        /// looser than EqualByDistanceAccuracy_Feet. An offset of the tolerance t on all three axes
        /// passes here, but its true distance, t·√3, fails there.
        /// </summary>
        public static bool InDistanceAccuracy_F(this XYZ a, XYZ b)
        {
            return Math.Abs(b.X - a.X) <= Statics.DistanceAccuracyFeet && Math.Abs(b.Y - a.Y) <= Statics.DistanceAccuracyFeet && Math.Abs(b.Z - a.Z) <= Statics.DistanceAccuracyFeet;
        }

        /// <summary>
        /// Concatenates each curve's ToEdge output in list order. A tessellated curve can add
        /// several edges for one input curve.
        /// </summary>
        public static List<Edge_type> ToFDEdges(this List<Curve> curves)
        {
            List<Edge_type> edges = new List<Edge_type>();
            foreach (var c in curves)
            {
                edges.AddRange(c.ToEdge());
            }
            return edges;
        }

        /// <summary>
        /// Copies the loops by index, because the Revit array is not a generic list.
        /// </summary>
        public static List<EdgeArray> ToList(this EdgeArrayArray a)
        {
            List<EdgeArray> list = new List<EdgeArray>();
            for (int i = 0; i < a.Size; i++)
            {
                EdgeArray ea = a[i];
                list.Add(ea);
            }
            return list;
        }

        public static XYZ ReturnInvert(this XYZ v)
        {
            return new XYZ(-v.X, -v.Y, -v.Z);
        }

        /// <summary>
        /// Straight-line distance between the two points, in the same units as the inputs (feet for
        /// Revit XYZ).
        /// </summary>
        public static double DistanceFrom(this XYZ p, XYZ o)
        {
            double dx = (p.X - o.X);
            double dy = (p.Y - o.Y);
            double dz = (p.Z - o.Z);
            return Math.Sqrt(dx * dx + dy * dy + dz * dz);
        }

        /// <summary>
        /// Spherical tolerance test, unlike the per-axis box used by InDistanceAccuracy_F.
        /// </summary>
        public static bool EqualByDistanceAccuracy_Feet(this XYZ p, XYZ o)
        {
            return (DistanceFrom(p, o) <= Statics.DistanceAccuracyFeet);
        }

        /// <summary>
        /// Two curves are equal when they have exactly the same runtime type and matching endpoints
        /// in either direction. Arcs must also share center and radius, because two different arcs
        /// can join the same pair of endpoints.
        /// </summary>
        public static bool IsEqual(this Curve c, Curve o)
        {
            // GetType is compared exactly, so a Line never equals an Arc even when their endpoints
            // coincide.
            if (c.GetType() != o.GetType())
            {
                return false;
            }

            if (c is Arc)
            {
                var a = (c as Arc);
                var b = (o as Arc);

                if (!a.Center.EqualByDistanceAccuracy_Feet(b.Center))
                {
                    return false;
                }

                if (!a.Radius.EqualByDistance_Feet(b.Radius))
                {
                    return false;
                }
            }

            var ce0 = c.GetEndPoint(0);
            var ce1 = c.GetEndPoint(1);

            var oe0 = o.GetEndPoint(0);
            var oe1 = o.GetEndPoint(1);

            // Endpoints are matched in either orientation, so a curve and its reversed copy
            // compare equal.
            return (ce0.EqualByDistanceAccuracy_Feet(oe0) && ce1.EqualByDistanceAccuracy_Feet(oe1)) || (ce0.EqualByDistanceAccuracy_Feet(oe1) && ce1.EqualByDistanceAccuracy_Feet(oe0));
        }

        public static List<Curve> ToList(this CurveArray curves)
        {
            List<Curve> result = new List<Curve>();
            for (int i = 0; i < curves.Size; i++)
            {
                result.Add(curves[i]);
            }
            return result;
        }

        /// <summary>
        /// For each point, finds the first edge, in flattened order across all curve arrays, that
        /// has an endpoint within the per-axis tolerance. It records that edge's index in
        /// refPntIdxs and which end (0 or 1) in ends.
        /// </summary>
        public static void GetLineIndexes(this List<CurveArray> curves, List<XYZ> points, out int[] refPntIdxs, out int[] ends)
        {
            // Edge indexes refer to this flattened list: the first array's curves, then the second
            // array's, and so on.
            var edges = curves.SelectMany(x => x.ToList()).ToList();
            var pointCount = points.Count;

            refPntIdxs = new int[pointCount]; // pivot
            ends = new int[pointCount]; // end

            // -1 marks a point that has not been matched to an edge yet. The loop below also uses
            // it as its stop condition.
            refPntIdxs.Populate(-1);

            // The outer loop stops early once every point is matched. With an empty point list
            // nothing runs and nothing throws.
            for (int i = 0; i < edges.Count() && refPntIdxs.Contains(-1); i++)
            {
                var edge = edges[i];
                XYZ[] ee = new XYZ[2];
                ee[0] = edge.GetEndPoint(0);
                ee[1] = edge.GetEndPoint(1);
                for (int j = 0; j < pointCount; j++)
                {
                    // A point keeps the first (lowest-index) edge it matches. Later edges are
                    // skipped for it.
                    if (refPntIdxs[j] == -1)
                    {
                        // Both ends are checked even after a match. If both ends of one edge are
                        // within tolerance of the point, ends ends up as 1.
                        for (int k = 0; k < 2; k++)
                        {
                            if (points[j].InDistanceAccuracy_F(ee[k]))
                            {
                                refPntIdxs[j] = i;
                                ends[j] = k;
                            }
                        }
                    }
                }
            }

            // Any point still at -1 matched no edge endpoint, which is reported as a missing
            // reference point.
            if (refPntIdxs.Contains(-1))
            {
                throw new InvalidOperationException("Missing reference point for force in area load!");
            }
        }

        /// <summary>
        /// Builds one debug line per parameter: name, storage type and value, separated by three
        /// spaces. The value is read with the accessor that matches the storage type.
        /// </summary>
        public static List<string> ShowInformation(this ParameterSet source)
        {

            List<string> things = new List<string>();

            foreach (var item in source)
            {
                var param = item as Parameter;

                // Exceptions are swallowed per parameter, so a parameter that cannot be read is
                // left out and the rest are still listed.
                try
                {
                    if (param.StorageType == StorageType.String)
                    {
                        string t = param.AsString();
                        things.Add(param.Definition.Name + "   " + param.StorageType.ToString() + "   " + t);
                    }
                    else if (param.StorageType == StorageType.Integer)
                    {
                        int t = param.AsInteger();
                        things.Add(param.Definition.Name + "   " + param.StorageType.ToString() + "   " + t.ToString());
                    }
                    else if (param.StorageType == StorageType.Double)
                    {
                        double t = param.AsDouble();
                        things.Add(param.Definition.Name + "   " + param.StorageType.ToString() + "   " + t.ToString());
                    }
                    else if (param.StorageType == StorageType.ElementId)
                    {
                        ElementId t = param.AsElementId();
                        things.Add(param.Definition.Name + "   " + param.StorageType.ToString() + "   " + t.ToString());
                    }
                    else if (param.StorageType == StorageType.None)
                    {
                        // For StorageType.None there is no value to read, so the item's runtime
                        // type name is shown instead.
                        things.Add(param.Definition.Name + "   " + param.StorageType.ToString() + "   " + item.GetType().ToString());
                    }
                }
                catch (Exception)
                {

                }

            }

            return things;
        }

        public static List<string> GetElementIdentityInformation(this Document document)
        {
            List<string> result = new List<string>();
            return result;
        }

        /// <summary>
        /// Picks the highest level at or below the given height and returns the height's offset
        /// above it. Height and elevations are both in Revit feet.
        /// </summary>
        public static void GetLevelAndOffset(this List<Level> levels, double height, out Level level, out double offset)
        {
            if (levels == null || levels.Count == 0)
            {
                throw new ArgumentException("Missing levels!");
            }

            level = null;
            offset = 0;

            // Levels are sorted ascending, so the walk below can stop at the first level that is
            // above the height.
            var sortedLevels = levels.OrderBy(x => x.Elevation).ToList();

            for (int i = 0; i < levels.Count; i++)
            {
                var l = sortedLevels[i];

                // The last level that passes LessEqualByDistance wins. With levels at 0, 3 and 6
                // and a height of 4, the walk keeps 3 and stops at 6, giving an offset of 1.
                if (!l.Elevation.LessEqualByDistance(height))
                {
                    break;
                }
                else
                {
                    level = l;
                }
            }

            // When the height is below every level, the lowest level is used and the offset is
            // negative. A height of -1 with a lowest level at 0 gives an offset of -1.
            if (level == null)
            {
                level = sortedLevels[0];
            }

            offset = height - level.Elevation;
        }

        /// <summary>
        /// The base level is the highest level at or below bottom. The top level is the lowest
        /// level at or above top. Both offsets are measured from their own level.
        /// </summary>
        public static void GetLevelsAndOffsets(this List<Level> levels, double bottom, double top, out Level baseLevel, out Level topLevel, out double baseOffset, out double topOffset)
        {
            if (levels == null || levels.Count == 0)
            {
                throw new ArgumentException("Missing levels!");
            }

            baseLevel = null;
            topLevel = null;
            baseOffset = 0;
            topOffset = 0;

            var sortedLevels = levels.OrderBy(x => x.Elevation).ToList();

            for (int i = 0; i < levels.Count; i++)
            {
                var l = sortedLevels[i];

                if (!l.Elevation.LessEqualByDistance(bottom))
                {
                    break;
                }
                else
                {
                    baseLevel = l;
                }
            }

            // Walks down from the highest level, keeping the last one whose elevation is not below
            // top. With levels 0, 3 and 6 and a top of 5, level 6 is kept, level 3 fails, and the
            // top offset is 5 - 6 = -1.
            for (int i = levels.Count - 1; i >= 0; i--)
            {
                var l = sortedLevels[i];

                if (!top.LessEqualByDistance(l.Elevation))
                {
                    break;
                }
                else
                {
                    topLevel = l;
                }
            }

            if (baseLevel == null)
            {
                baseLevel = sortedLevels[0];
            }

            // When top is above every level, the highest level is used and the top offset is
            // positive.
            if (topLevel == null)
            {
                topLevel = sortedLevels[sortedLevels.Count - 1];
            }

            baseOffset = bottom - baseLevel.Elevation;
            topOffset = top - topLevel.Elevation;
        }

        /// <summary>
        /// Like GetLevelAndOffset for the base, but the top offset is also measured from the base
        /// level. With levels 0, 3 and 6, a base of 1 and a top of 5, the result is level 0 with
        /// offsets 1 and 5.
        /// </summary>
        public static void GetWallLevelAndOffsets(this List<Level> levels, double baseHeight, double topHeight, out Level baseLevel, out double baseOffset, out double topOffset)
        {
            if (levels == null || levels.Count == 0)
            {
                throw new Exception("Missing levels!");
            }

            baseLevel = null;
            baseOffset = 0;
            topOffset = 0;

            var sortedLevels = levels.OrderBy(x => x.Elevation).ToList();

            for (int i = 0; i < levels.Count; i++)
            {
                var l = sortedLevels[i];

                if (!l.Elevation.LessEqualByDistance(baseHeight))
                {
                    break;
                }
                else
                {
                    baseLevel = l;
                }
            }

            if (baseLevel == null)
            {
                baseLevel = sortedLevels[0];
            }

            baseOffset = baseHeight - baseLevel.Elevation;
            topOffset = topHeight - baseLevel.Elevation;
        }

        /// <summary>
        /// Returns the curve endpoint with the smallest Z, keeping the first one found on ties. An
        /// empty array returns the starting value (0, 0, double.MaxValue).
        /// </summary>
        public static XYZ LowestPointByZ(this CurveArray curves)
        {
            XYZ lowest = new XYZ(0, 0, double.MaxValue);
            foreach (Curve c in curves)
            {
                var v = c.GetEndPoint(0);
                if (v.Z < lowest.Z)
                {
                    lowest = v;
                }

                v = c.GetEndPoint(1);
                if (v.Z < lowest.Z)
                {
                    lowest = v;
                }
            }

            return lowest;
        }

        /// <summary>
        /// Smallest endpoint Z over all curves, or double.MaxValue when there are no curves.
        /// </summary>
        public static double LowestZ(this IEnumerable<Curve> curves)
        {
            double lowest = double.MaxValue;
            foreach (var c in curves)
            {
                var v = c.GetEndPoint(0).Z;
                if (v < lowest)
                {
                    lowest = v;
                }

                v = c.GetEndPoint(1).Z;
                if (v < lowest)
                {
                    lowest = v;
                }
            }

            return lowest;
        }

        /// <summary>
        /// Largest endpoint Z over all curves, or double.MinValue when there are no curves.
        /// </summary>
        public static double HighestZ(this IEnumerable<Curve> curves)
        {
            double highest = double.MinValue;
            foreach (var c in curves)
            {
                var v = c.GetEndPoint(0).Z;
                if (v > highest)
                {
                    highest = v;
                }

                v = c.GetEndPoint(1).Z;
                if (v > highest)
                {
                    highest = v;
                }
            }

            return highest;
        }

        /// <summary>
        /// CurveArray overload of LowestZ, with the same empty-input result of double.MaxValue.
        /// </summary>
        public static double LowestZ(this CurveArray curves)
        {
            double lowest = double.MaxValue;
            foreach (Curve c in curves)
            {
                var v = c.GetEndPoint(0).Z;
                if (v < lowest)
                {
                    lowest = v;
                }

                v = c.GetEndPoint(1).Z;
                if (v < lowest)
                {
                    lowest = v;
                }
            }

            return lowest;
        }

        /// <summary>
        /// Flattens a contour onto the plane Z = 0. Lines keep their endpoints with Z dropped.
        /// Every other curve becomes straight segments between consecutive tessellation points.
        /// </summary>
        public static CurveArray ProjectContour(this CurveArray contour, Document document)
        {
            CurveArray contourProj = new CurveArray();

            int index = 0;
            foreach (Curve edge in contour)
            {
                if (edge is Line)
                {
                    XYZ endPointA = edge.GetEndPoint(0);
                    XYZ endPointB = edge.GetEndPoint(1);

                    XYZ a = new XYZ(endPointA.X, endPointA.Y, 0);
                    XYZ b = new XYZ(endPointB.X, endPointB.Y, 0);

                    Line newEdge = Line.CreateBound(a, b);
                    // Inserting at a running index keeps the output curves in input order.
                    contourProj.Insert(newEdge, index);
                    ++index;
                }
                else
                {
                    var ptsRevit = edge.Tessellate();
                    // Unlike ToEdge, every consecutive pair of tessellated points becomes a
                    // segment, so no point is skipped.
                    for (int i = 1; i < ptsRevit.Count; i++)
                    {
                        var p0 = ptsRevit[i - 1];
                        var p = ptsRevit[i];

                        var startP = new XYZ(p0.X, p0.Y, 0);
                        var endP = new XYZ(p.X, p.Y, 0);

                        var e = Line.CreateBound(startP, endP);
                        contourProj.Insert(e, index);
                        ++index;
                    }
                }
            }

            return contourProj;
        }

        /// <summary>
        /// Converts both points to meters and compares them with Point_type_3d's == operator.
        /// </summary>
        public static bool DistEqual(this XYZ a, XYZ b)
        {
            var vala = a.ToPoint3D();
            var valb = b.ToPoint3D();
            return vala == valb;
        }

        /// <summary>
        /// True when the length in feet matches 0 under EqualByDistance_Feet.
        /// </summary>
        public static bool IsNullVector(this XYZ v)
        {
            return Length(v).EqualByDistance_Feet(0);
        }

        public static bool IsUnitVector(this XYZ v)
        {
            return Length(v).EqualByDistance_Feet(1);
        }

        /// <summary>
        /// Scales the vector by newLength / current length. For example, (3, 4, 0) has length 5, so
        /// a new length of 10 scales it by 2 to give (6, 8, 0).
        /// </summary>
        public static XYZ SetLength(this XYZ v, double newLength)
        {
            double length = v.Length();
            double scale = newLength / length;
            return v * scale;
        }

        /// <summary>
        /// Looks up the hub at the link's start and returns the element, other than the link
        /// itself, that is connected to that hub.
        /// </summary>
        public static ElementId GetStartElement(this AnalyticalLink link)
        {
            return ((Hub)link.Document.GetElement(link.StartHubId)).GetConnectedElement(link.Id);
        }

        public static ElementId GetEndElement(this AnalyticalLink link)
        {
            return ((Hub)link.Document.GetElement(link.EndHubId)).GetConnectedElement(link.Id);
        }

        /// <summary>
        /// Expects the hub to have exactly one connector, whose two references are the given link
        /// and one other element. It returns the other element's id, and any other shape throws.
        /// </summary>
        public static ElementId GetConnectedElement(this Hub hub, ElementId link)
        {
            List<Connector> cs = hub.GetHubConnectorManager().Connectors.ToList();
            if (cs.Count != 1)
            {
                throw new InvalidOperationException("Invalid reference set.");
            }
            List<Connector> refs = cs[0].AllRefs.ToList();
            if (refs.Count != 2)
            {
                throw new InvalidOperationException("Invalid reference set.");
            }
            // Returns the first reference owner that is not the link. If both owners are the link,
            // the method returns null.
            foreach (Connector r in refs)
            {
                if (r.Owner.Id != link)
                {
                    return r.Owner.Id;
                }
            }

            return null;
        }

        public static List<Connector> ToList(this ConnectorSet cs)
        {
            List<Connector> list = new List<Connector>();
            foreach (Connector c in cs)
            {
                list.Add(c);
            }
            return list;
        }

        /// <summary>
        /// Each of the six spring parameters maps 0 to the rigid constant (motion or rotation) and
        /// any other integer to Free.
        /// </summary>
        public static Simple_stiffness_type GetSimple_stiffness_type(this AnalyticalLinkType analyticalLinkType)
        {
            int mov_x = analyticalLinkType.get_Parameter(BuiltInParameter.ES_STRING_SPRING_X_TRANSLATION).AsInteger();
            int mov_y = analyticalLinkType.get_Parameter(BuiltInParameter.ES_STRING_SPRING_Y_TRANSLATION).AsInteger();
            int mov_z = analyticalLinkType.get_Parameter(BuiltInParameter.ES_STRING_SPRING_Z_TRANSLATION).AsInteger();
            int rot_x = analyticalLinkType.get_Parameter(BuiltInParameter.ES_STRING_SPRING_X_ROTATION).AsInteger();
            int rot_y = analyticalLinkType.get_Parameter(BuiltInParameter.ES_STRING_SPRING_Y_ROTATION).AsInteger();
            int rot_z = analyticalLinkType.get_Parameter(BuiltInParameter.ES_STRING_SPRING_Z_ROTATION).AsInteger();

            return new Simple_stiffness_type
            {
                Mov_x = new Stiff_base_type(mov_x == 0 ? Statics.MotionRigid : Statics.Free),
                Mov_y = new Stiff_base_type(mov_y == 0 ? Statics.MotionRigid : Statics.Free),
                Mov_z = new Stiff_base_type(mov_z == 0 ? Statics.MotionRigid : Statics.Free),
                Rot_x = new Stiff_base_type(rot_x == 0 ? Statics.RotationRigid : Statics.Free),
                Rot_y = new Stiff_base_type(rot_y == 0 ? Statics.RotationRigid : Statics.Free),
                Rot_z = new Stiff_base_type(rot_z == 0 ? Statics.RotationRigid : Statics.Free),
            };
        }

        public static List<object> ToList(this ElementSet set)
        {
            List<object> list = new List<object>();
            foreach (object c in set)
            {
                list.Add(c);
            }
            return list;
        }

        /// <summary>
        /// The near-zero length test uses Statics.AngleAccuracy as its tolerance, not the distance
        /// tolerance used by IsNullVector.
        /// </summary>
        public static bool IsNullVectorByEpsilon(this XYZ v)
        {
            return Length(v) <= Statics.AngleAccuracy;
        }

        public static bool IsBasisZ(this XYZ v)
        {
            // True when v is within that tolerance of (0, 0, 1).
            return (v - XYZ.BasisZ).IsNullVectorByEpsilon();
        }

        public static bool IsMinusZ(this XYZ v)
        {
            // Adding BasisZ cancels a vector near (0, 0, -1), so this tests for the downward unit
            // vector.
            return (v + XYZ.BasisZ).IsNullVectorByEpsilon();
        }

        /// <summary>
        /// The extent along X, in Revit feet with no conversion. DimY and DimZ below do the same
        /// for their axes.
        /// </summary>
        public static double DimX(this BoundingBoxXYZ b)
        {
            return b.Max.X - b.Min.X;
        }

        public static double DimY(this BoundingBoxXYZ b)
        {
            return b.Max.Y - b.Min.Y;
        }

        public static double DimZ(this BoundingBoxXYZ b)
        {
            return b.Max.Z - b.Min.Z;
        }

        /// <summary>
        /// Converts both corners to meters before building the cuboid.
        /// </summary>
        public static BoundingCuboid ToBoundingCuboid(this BoundingBoxXYZ b)
        {
            return new BoundingCuboid(b.Min.ToPoint3D(), b.Max.ToPoint3D(), false);
        }

        /// <summary>
        /// Starts from a BoundingCuboid(true) and grows it with the endpoints of every edge in
        /// every loop of the face. Only endpoints count, so a curved edge contributes just its two
        /// ends.
        /// </summary>
        public static BoundingCuboid GetBoundingCuboid(this Face face, bool toMeter = true)
        {
            var result = new BoundingCuboid(true);

            var collected = new List<Curve>();
            foreach (EdgeArray edgeArray in face.EdgeLoops.ToList())
            {
                foreach (Edge edge in edgeArray)
                {
                    var curve = edge.AsCurve();
                    result.Expand(curve.GetEndPoint(0).ToPoint3D(toMeter));
                    result.Expand(curve.GetEndPoint(1).ToPoint3D(toMeter));

                    collected.Add(curve);
                }
            }

            return result;
        }

        /// <summary>
        /// Collects endpoints from faces, curves and edges, and the coordinate of a point. Adjacent
        /// edges each add their shared corner, so a four-edge face loop gives 8 points with each
        /// corner twice. Any other geometry type gives an empty list.
        /// </summary>
        public static List<XYZ> GetNodes(this GeometryObject go)
        {
            var points = new List<XYZ>();

            if (go is Face)
            {
                foreach (EdgeArray edgeArray in (go as Face).EdgeLoops.ToList())
                {
                    foreach (Edge edge in edgeArray)
                    {
                        var curve = edge.AsCurve();
                        points.Add(curve.GetStart());
                        points.Add(curve.GetEnd());
                    }
                }
            }

            if (go is Curve)
            {
                var curve = go as Curve;
                points.Add(curve.GetStart());
                points.Add(curve.GetEnd());
            }

            if (go is Edge)
            {
                var curve = (go as Edge).AsCurve();
                points.Add(curve.GetStart());
                points.Add(curve.GetEnd());
            }

            if (go is Autodesk.Revit.DB.Point)
            {
                var point = go as Autodesk.Revit.DB.Point;
                points.Add(point.Coord);
            }

            return points;
        }

        /// <summary>
        /// Concatenates GetNodes over the geometry element's direct items. Items of types GetNodes
        /// does not handle add nothing.
        /// </summary>
        public static List<XYZ> GetNodes(this GeometryElement ge)
        {
            var result = new List<XYZ>();
            foreach (var item in ge)
            {
                result.AddRange(item.GetNodes());
            }
            return result;
        }

        /// <summary>
        /// Appends the curves in array order. CurveLoop.Append needs each curve to start where the
        /// previous one ended.
        /// </summary>
        public static CurveLoop ToCurveLoop(this CurveArray curveArray)
        {
            CurveLoop loop = new CurveLoop();
            foreach (Curve c in curveArray)
            {
                loop.Append(c);
            }

            return loop;
        }

        /// <summary>
        /// Converts each curve in the loop with ToEdge. The capacity is the curve count, but a
        /// tessellated curve can add more edges than that.
        /// </summary>
        public static Contour_type ToContour(this CurveLoop loop)
        {
            var cons = new Contour_type
            {
                Edge = new List<Edge_type>(loop.Count())
            };

            foreach (Curve edge in loop)
            {
                cons.Edge.AddRange(edge.ToEdge());
            }

            return cons;
        }

        public static List<Contour_type> ToContours(this IList<CurveLoop> loops)
        {
            return loops.SelectList(x => x.ToContour());
        }

        /// <summary>
        /// Appends 2, 3 and so on until the name is not taken. With existing names "Beam" and
        /// "Beam2", the request "Beam" returns "Beam3". Suffix 1 is never produced.
        /// </summary>
        public static string UniqueNewName(this IEnumerable<string> names, string newName)
        {
            string result = newName;
            int i = 2;
            while(names.Contains(result))
            {
                result = newName + (i++).ToString();
            }
            return result;
        }

        /// <summary>
        /// Reads a value from the element's Identity entity. Returns an empty string when the
        /// element has no Identity.
        /// </summary>
        public static string GetAdditionalData(this Element element, string key)
        {
            var identity = AnalyticalSchemas.GetEntity<Identity>(element);
            if (identity == null)
            {
                return "";
            }
            return identity.GetAdditionalData(key);
        }

        /// <summary>
        /// Creates a new Identity when the element has none. The updated entity is then written
        /// back with SetEntity, so the change reaches the element.
        /// </summary>
        public static void SetAdditionalData(this Element element, string key, string data)
        {
            var identity = AnalyticalSchemas.GetEntity<Identity>(element);
            if (identity == null)
            {
                identity = new Identity(true);
            }

            identity.SetAdditionalData(key, data);

            AnalyticalSchemas.SetEntity<Identity>(element, identity);
        }

        /// <summary>
        /// Returns the first element whose Identity GUID, formatted by Guid.ToString (lowercase,
        /// hyphenated), equals the given string exactly. Returns null when none matches.
        /// </summary>
        public static T GetByStruXmlGuid<T>(this IEnumerable<T> elements, string guid) where T : Element
        {
            foreach (var element in elements)
            {
                var identity = AnalyticalSchemas.GetEntity<Identity>(element);
                if (identity != null)
                {
                    var g = (System.Guid)identity.Guid;
                    if (g.ToString() == guid)
                    {
                        return element;
                    }
                }
            }
            return null;
        }

        public static List<Edge> ToList(this EdgeArray edges)
        {
            List<Edge> list = new List<Edge>();
            foreach (Edge edge in edges)
            {
                list.Add(edge);
            }

            return list;
        }

        /// <summary>
        /// Inserts a space before every uppercase letter after the first character.
        /// "AnalyticalPanel" becomes "Analytical Panel", and "IOType" becomes "I O Type".
        /// </summary>
        public static string RevitName(this Type type)
        {
            var name = type.Name;

            var chars = name.ToCharArray();
            var retVal = "";

            for (int i = 0; i < chars.Length; i++)
            {
                if (i > 0)
                {
                    if (char.IsUpper(chars[i]))
                        retVal += " ";
                }

                retVal += chars[i];
            }

            return retVal;
        }

        /// <summary>
        /// Reads the panel's coarse geometry and takes its first Solid. Each edge loop of that
        /// solid's face becomes a contour in meters.
        /// </summary>
        public static List<Contour_type> GetContours(this AnalyticalPanel panel)
        {
            var opt = new Options();
            opt.DetailLevel = ViewDetailLevel.Coarse;

            var solid = panel.get_Geometry(opt).FirstOrNull(x => x is Solid);

            if (solid == null)
            {
                return null;
            }

            var fa = (solid as Solid).Faces;
            // Only a solid with exactly one face is accepted. Otherwise the method returns null,
            // just as it does when no Solid is found.
            if (fa.Size != 1)
            {
                return null;
            }

            return fa[0].GetEdgesAsCurveLoops().SelectList(x => x.ToContour());
        }

        /// <summary>
        /// Inserts at increasing indexes so the CurveArray keeps the list order.
        /// </summary>
        public static CurveArray ToCurveArray(this List<Curve> curves)
        {
            var result = new CurveArray();

            int i = 0;
            foreach (var item in curves)
            {
                result.Insert(item, i);
                i++;
            }
            return result;
        }
    }
}
