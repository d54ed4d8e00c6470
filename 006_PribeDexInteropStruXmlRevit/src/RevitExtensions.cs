/*
 * Extension methods that connect Revit API objects to the StruXml data model. The level helpers
 * sort levels by Elevation, pick the level that brackets an elevation, and express the elevation
 * as an offset from it. When no level qualifies they fall back to the lowest or highest level.
 * Curve helpers flatten, measure, compare and convert Revit curves into Edge_type records in
 * meters: lines and arcs map directly, and any other curve is tessellated into straight segments
 * or rejected with InvalidOperationException. The remaining helpers read identity entities,
 * analytical link hubs, link stiffness and bounding boxes, using the tolerances in Statics and the
 * FeetToMeter conversion.
 */
#region Using declarations

using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;
using Autodesk.Revit.UI;
using PribeDex.Interop.StruXml.Data;
using PribeDex.Interop.StruXml.Data.Geometry;
using PribeDex.Interop.StruXml.Revit.SchemaData;
using PribeDex.Interop.StruXml.Revit.ViewModels.Import;
using Point = PribeDex.Interop.StruXml.Data.Point_type_3d;

#endregion

namespace PribeDex.Interop.StruXml.Revit
{
    public static class RevitExtensions
    {
        #region GetLevelAndOffsets

        /// <summary>
        ///     Returns highest level below or equal base and its offset
        /// </summary>
        public static void GetLevelAndOffset(this List<Level> levels, double height, out Level level, out double offset)
        {
            // An empty or null list throws ArgumentException here, so the fallback to
            // orderedLevels[0] below always has an element to read.
            if (levels == null || levels.Count == 0) throw new ArgumentException("Missing levels!");
            level = default(Level);
            offset = default(double);

            // Ascending order lets the loop stop at the first level above height; the last level
            // accepted is the highest one at or below height. Example: levels 0, 3, 6 and height 4
            // accept 0 and 3, break at 6, and give level 3 with offset 1.
            var orderedLevels = levels.OrderBy(x => x.Elevation).ToList();
            for (var i = 0; i < levels.Count; i++)
            {
                var curLevel = orderedLevels[i];
                // The comparison goes through Statics.DistanceAccuracyLessEqual, so the boundary
                // case of a level exactly at height is decided by that helper, not by a plain <=.
                if (!Statics.DistanceAccuracyLessEqual(curLevel.Elevation, height)) break;
                level = curLevel;
            }

            // When height lies below every level, the lowest level is used and the offset comes
            // out negative. Example: levels 0 and 3 with height -1 give level 0 and offset -1.
            if (level == null) level = orderedLevels[0];
            offset = height - level.Elevation;
        }

        /// <summary>
        ///     Returns level and offset pairs for top and bottom
        /// </summary>
        public static void GetLevelsAndOffsets(this List<Level> levels, double bottom, double top, out Level baseLevel,
            out Level topLevel, out double baseOffset, out double topOffset)
        {
            if (levels == null || levels.Count == 0) throw new ArgumentException("Missing levels!");
            baseLevel = default(Level);
            topLevel = default(Level);
            baseOffset = default(double);
            topOffset = default(double);


            // Base and top are chosen independently from one sorted copy: base is the highest
            // level at or below bottom, and top is the lowest level at or above top.
            var orderedLevels = levels.OrderBy(x => x.Elevation).ToList();

            for (var i = 0; i < levels.Count; i++)
            {
                var curLevel = orderedLevels[i];
                if (!Statics.DistanceAccuracyLessEqual(curLevel.Elevation, bottom)) break;
                baseLevel = curLevel;
            }

            // This loop walks down from the highest level and keeps each level whose elevation is
            // still at or above top, stopping at the first one below. Example: levels 0, 3, 6 with
            // bottom 1 and top 5 give base 0 with offset 1 and top 6 with offset -1.
            for (var i = levels.Count - 1; i >= 0; i--)
            {
                var curLevel = orderedLevels[i];
                if (!Statics.DistanceAccuracyLessEqual(top, curLevel.Elevation)) break;
                topLevel = curLevel;
            }

            if (baseLevel == null) baseLevel = orderedLevels[0];
            // When top lies above every level, the highest level is used and topOffset is
            // positive.
            if (topLevel == null) topLevel = orderedLevels[orderedLevels.Count - 1];
            baseOffset = bottom - baseLevel.Elevation;
            topOffset = top - topLevel.Elevation;
        }

        /// <summary>
        ///     Returns highest level below or equal base
        /// </summary>
        public static void GetWallLevelAndOffsets(this List<Level> levels, double baseHeight, double topHeight,
            out Level baseLevel, out double baseOffset, out double topOffset)
        {
            if (levels == null || levels.Count == 0) throw new Exception("Missing levels!");
            baseLevel = default(Level);
            baseOffset = default(double);
            topOffset = default(double);

            // Only a base level is chosen here, and both offsets are measured from it. Example:
            // levels 0, 3, 6 with baseHeight 4 and topHeight 9 give base level 3, baseOffset 1 and
            // topOffset 6.
            var orderedLevels = levels.OrderBy(x => x.Elevation).ToList();

            for (var i = 0; i < levels.Count; i++)
            {
                var curLevel = orderedLevels[i];
                if (!Statics.DistanceAccuracyLessEqual(curLevel.Elevation, baseHeight)) break;
                baseLevel = curLevel;
            }

            if (baseLevel == null) baseLevel = orderedLevels[0];

            baseOffset = baseHeight - baseLevel.Elevation;
            topOffset = topHeight - baseLevel.Elevation;
        }

        #endregion

        #region CurveArray Utils

        /// <summary>
        /// Checks both endpoints of every curve and keeps the first point found with the smallest
        /// Z. An empty array returns (0, 0, double.MaxValue).
        /// </summary>
        public static XYZ LowestPointByZ(this CurveArray curves)
        {
            var result = new XYZ(0, 0, double.MaxValue);
            foreach (Curve curve in curves)
            {
                var refPnt = curve.GetEndPoint(0);
                if (refPnt.Z < result.Z) result = refPnt;
                refPnt = curve.GetEndPoint(1);
                if (refPnt.Z < result.Z) result = refPnt;
            }

            return result;
        }

        /// <summary>
        /// Drops Z from every curve. A line stays one line, and any other curve becomes a chain of
        /// chords between its tessellation points. Inserting at the running index u keeps the
        /// source order. Line.CreateBound rejects points that coincide, so a curve that is vertical
        /// in plan collapses and throws.
        /// </summary>
        public static Autodesk.Revit.DB.CurveArray ProjectContour(this CurveArray contour, Document document)
        {
            var finalContour = new Autodesk.Revit.DB.CurveArray();
            var u = 0;

            foreach (Curve curve in contour)
                if (curve is Line)
                {
                    var lineStartPoint = curve.GetEndPoint(0);
                    var lineEndPoint = curve.GetEndPoint(1);

                    var newStartPoint = new XYZ(lineStartPoint.X, lineStartPoint.Y, 0);
                    var newEndPoint = new XYZ(lineEndPoint.X, lineEndPoint.Y, 0);

                    var line = Line.CreateBound(newStartPoint, newEndPoint);

                    finalContour.Insert(line, u);
                    ++u;
                }
                else
                {
                    var pts = curve.Tessellate();
                    for (var i = 1; i < pts.Count; i++)
                    {
                        // For nonline part - add lines.
                        var s1 = new XYZ(pts[i - 1].X, pts[i - 1].Y, 0);
                        var s2 = new XYZ(pts[i].X, pts[i].Y, 0);
                        var l = Line.CreateBound(s1, s2);
                        finalContour.Insert(l, u);
                        ++u;
                    }
                }

            return finalContour;
        }

        #endregion

        #region Geometry

        /// <summary>
        /// A per-axis box test: each coordinate difference must be within DistanceAccuracyFeet.
        /// Unlike EqualByDistanceAccuracy_Feet, points that differ by the full tolerance on all
        /// three axes still pass, even though they are about 1.73 times the tolerance apart.
        /// </summary>
        public static bool InDistanceAccuracy_F(this XYZ a, XYZ b)
        {
            return Math.Abs(b.X - a.X) <= Statics.DistanceAccuracyFeet &&
                   Math.Abs(b.Y - a.Y) <= Statics.DistanceAccuracyFeet &&
                   Math.Abs(b.Z - a.Z) <= Statics.DistanceAccuracyFeet;
        }


        public static XYZ ReturnInvert(this XYZ v)
        {
            return new XYZ(-v.X, -v.Y, -v.Z);
        }

        /// <summary>
        /// Plain Euclidean distance in the units of the inputs, which are feet for Revit
        /// coordinates.
        /// </summary>
        public static double DistanceFrom(this XYZ p, XYZ o)
        {
            var x = p.X - o.X;
            var y = p.Y - o.Y;
            var z = p.Z - o.Z;
            return Math.Sqrt(x*x + y*y + z*z);
        }

        public static bool EqualByDistanceAccuracy_Feet(this XYZ p, XYZ o)
        {
            return p.DistanceFrom(o) <= Statics.DistanceAccuracyFeet;
        }

        /// <summary>
        /// Curves of different runtime types never match. Arcs must also match in center and
        /// radius. Endpoints may match in either direction, so a reversed copy of a curve counts as
        /// equal. Curves other than arcs are compared by endpoints only.
        /// </summary>
        public static bool IsEqual(this Curve c, Curve o)
        {
            if (c.GetType() != o.GetType()) return false;

            if (c is Arc)
            {
                var ca = c as Arc;
                var ra = o as Arc;
                if (!ca.Center.EqualByDistanceAccuracy_Feet(ra.Center)) return false;
                if (!ca.Radius.DistanceAccuracyEqual_Feet(ra.Radius)) return false;
            }

            var c1 = c.GetEndPoint(0);
            var c2 = c.GetEndPoint(1);
            var o1 = o.GetEndPoint(0);
            var o2 = o.GetEndPoint(1);

            return c1.EqualByDistanceAccuracy_Feet(o1) && c2.EqualByDistanceAccuracy_Feet(o2) ||
                   c1.EqualByDistanceAccuracy_Feet(o2) && c2.EqualByDistanceAccuracy_Feet(o1);
        }

        #endregion

        /// <summary>
        /// For each point, finds a curve with an endpoint within the box tolerance. refPntIdxs
        /// receives the curve index and ends receives 0 or 1 for the matching endpoint. A value of
        /// -1 marks a point not yet matched, and the outer loop stops once every point has a curve.
        /// If both ends of one curve match, end 1 overwrites end 0. Example: a point matching the
        /// end of curve 2 yields refPntIdxs 2 and ends 1.
        /// </summary>
        public static void GetLineIndexes(this CurveArray curves, List<XYZ> points, out int[] refPntIdxs, out int[] ends)
        {
            var size = points.Count;
            refPntIdxs = new int[size];
            ends = new int[size];
            refPntIdxs.Populate(-1);
            for (var i = 0; i < curves.Size && refPntIdxs.Contains(-1); i++)
            {
                var curve = curves[i];
                var endsTemp = new[] {curve.GetEndPoint(0), curve.GetEndPoint(1)};
                for (var j = 0; j < size; j++)
                    if (refPntIdxs[j] == -1)
                        for (var k = 0; k < 2; k++)
                            if (points[j].InDistanceAccuracy_F(endsTemp[k]))
                            {
                                refPntIdxs[j] = i;
                                ends[j] = k;
                            }
            }
            // Any point left unmatched aborts. An empty points list matches trivially and returns
            // two empty arrays.
            if (refPntIdxs.Contains(-1))
                throw new InvalidOperationException("Missing reference point for force in area load!");
        }

        /// <summary>
        /// Builds one "name   storage type   value" line per parameter. For StorageType.None the
        /// runtime type name stands in for the value. Any exception on a parameter is swallowed, so
        /// that parameter is simply left out of the list.
        /// </summary>
        public static List<string> ShowInformation(this ParameterSet source)
        {
            var result = new List<string>();
            foreach (var item in source)
                try
                {
                    var param = item as Parameter;
                    if (param.StorageType == StorageType.String)
                    {
                        var value = param.AsString();
                        result.Add(param.Definition.Name + "   " + param.StorageType + "   " + value);
                    }
                    if (param.StorageType == StorageType.Integer)
                    {
                        var value = param.AsInteger();
                        result.Add(param.Definition.Name + "   " + param.StorageType + "   " + value);
                    }
                    if (param.StorageType == StorageType.Double)
                    {
                        var value = param.AsDouble();
                        result.Add(param.Definition.Name + "   " + param.StorageType + "   " + value);
                    }
                    if (param.StorageType == StorageType.ElementId)
                    {
                        var value = param.AsElementId();
                        result.Add(param.Definition.Name + "   " + param.StorageType + "   " + value);
                    }
                    if (param.StorageType == StorageType.None)
                    {
                        result.Add(param.Definition.Name + "   " + param.StorageType + "   " + item.GetType());
                    }
                }
                catch (Exception)
                {
                }

            return result;
        }

        /// <summary>
        /// Lists every analytical model that carries an Identity entity. If its host element also
        /// carries one, a host line is added first, then the analytical line.
        /// </summary>
        public static List<string> GetElementIdentityInformation(this Document document)
        {
            var result = new List<string>();
            var analyticalModels = document.GetElements<AnalyticalModel>();
            foreach (var analyticalModel in analyticalModels)
            {
                var identity = analyticalModel.GetEntity<Identity>();
                if (identity != null)
                {
                    var hostElement = analyticalModel.Document.GetElement(analyticalModel.GetElementId());
                    var hostElementIdentity = hostElement.GetEntity<Identity>();
                    if (hostElementIdentity != null)
                        result.Add(hostElement.Id + " - " + hostElementIdentity.Guid + " (Host, " +
                                   hostElement.Category.Name + " " + hostElement.Name + ")");
                    result.Add(analyticalModel.Id + " - " + identity.Guid +
                               " (Anal, " + analyticalModel.Category.Name + " " + analyticalModel.Name + ")");
                }
            }
            return result;
        }

        /// <summary>
        /// An empty sequence returns double.MaxValue, and HighestZ below returns double.MinValue,
        /// so callers must check for empty input themselves.
        /// </summary>
        public static double LowestZ(this IEnumerable<Curve> curves)
        {
            var result = double.MaxValue;
            foreach (Curve curve in curves)
            {
                var v = curve.GetEndPoint(0).Z;
                if (v < result) result = v;
                v = curve.GetEndPoint(1).Z;
                if (v < result) result = v;
            }
            return result;
        }

        public static double HighestZ(this IEnumerable<Curve> curves)
        {
            var result = double.MinValue;
            foreach (Curve curve in curves)
            {
                var v = curve.GetEndPoint(0).Z;
                if (v > result) result = v;
                v = curve.GetEndPoint(1).Z;
                if (v > result) result = v;
            }
            return result;
        }


        /// <summary>
        /// Concatenates the edges from ToEdge in curve order. A tessellated curve contributes
        /// several edges.
        /// </summary>
        public static List<Edge_type> ToFDEdges(this List<Curve> curves)
        {
            var result = new List<Edge_type>();
            foreach (var curve in curves) result.AddRange(curve.ToEdge());
            return result;
        }

        /// <summary>
        /// A line gives one line edge with its endpoints in meters. An arc gives one arc edge:
        /// center and radius are converted to meters, while normal and x direction pass through
        /// unconverted as direction vectors, together with the arc's end parameters.
        /// </summary>
        public static Edge_type[] ToEdge(this Curve curve)
        {
            if (curve is Line)
            {
                var l = curve as Line;
                return new[]
                {
                    Edge_type.CreateLine(l.GetEndPoint(0).ToPoint3D(), l.GetEndPoint(1).ToPoint3D())
                };
            }
            else if (curve is Arc)
            {
                var arc = curve as Arc;
                return new[]
                {
                    Edge_type.CreateArc(arc.Center.ToPoint3D(), arc.Normal.ToPoint3D(false), arc.XDirection.ToPoint3D(false),
                        arc.Radius.FeetToMeter(), arc.GetEndParameter(0), arc.GetEndParameter(1))
                };
            }
            else
                try
                {
                    // The tessellation is sampled at every second point, so edges run p0-p2, p2-p4
                    // and so on. With 5 points that gives p0-p2 and p2-p4. With 6 points the loop
                    // ends at p2-p4, and the even-count branch adds p4-p5 so the last point is
                    // reached.
                    var pnts = curve.Tessellate();
                    var result = new List<Edge_type>(pnts.Count/2);

                    for (var i = 2; i < pnts.Count; i += 2)
                    {
                        var p1 = pnts[i - 2].ToPoint3D();
                        var p2 = pnts[i].ToPoint3D();
                        result.Add(new Edge_type
                        {
                            Point = new List<Point>
                            {
                                p1,
                                p2
                            }
                        });
                    }
                    if (pnts.Count%2 == 0)
                    {
                        var p1 = pnts[pnts.Count - 2].ToPoint3D();
                        var p2 = pnts[pnts.Count - 1].ToPoint3D();
                        result.Add(new Edge_type
                        {
                            Point = new List<Point>
                            {
                                p1,
                                p2
                            }
                        });
                    }
                    return result.ToArray();
                }
                catch
                {
                    // Any failure during tessellation or conversion is rethrown as
                    // InvalidOperationException naming the curve's runtime type.
                    throw new InvalidOperationException(string.Format("Model contains unsupported geometry: {0}",
                        curve.GetType().Name));
                }
        }

        /// <summary>
        /// Same as ToEdge except that arcs are not kept as arcs: everything but a line goes through
        /// the every-second-point tessellation.
        /// </summary>
        public static Edge_type[] ToStraightEdge(this Curve curve)
        {
            if (curve is Line)
            {
                var l = curve as Line;
                return new[]
                {
                    Edge_type.CreateLine(l.GetEndPoint(0).ToPoint3D(), l.GetEndPoint(1).ToPoint3D())
                };
            }
            try
            {
                var pnts = curve.Tessellate();
                var result = new List<Edge_type>(pnts.Count/2);

                for (var i = 2; i < pnts.Count; i += 2)
                {
                    var p1 = pnts[i - 2].ToPoint3D();
                    var p2 = pnts[i].ToPoint3D();
                    result.Add(new Edge_type
                    {
                        Point = new List<Point>
                        {
                            p1,
                            p2
                        }
                    });
                }
                if (pnts.Count%2 == 0)
                {
                    var p1 = pnts[pnts.Count - 2].ToPoint3D();
                    var p2 = pnts[pnts.Count - 1].ToPoint3D();
                    result.Add(new Edge_type
                    {
                        Point = new List<Point>
                        {
                            p1,
                            p2
                        }
                    });
                }
                return result.ToArray();
            }
            catch
            {
                throw new InvalidOperationException(string.Format("Model contains unsupported geometry: {0}",
                    curve.GetType().Name));
            }
        }

        /// <summary>
        /// Produces the same geometry as ToEdge with the direction flipped: line endpoints are
        /// swapped, and for an arc the normal is negated.
        /// </summary>
        public static Edge_type[] ToEdgeReversed(this Curve curve)
        {
            if (curve is Line)
            {
                var l = curve as Line;
                return new[]
                {
                    Edge_type.CreateLine(l.GetEndPoint(1).ToPoint3D(), l.GetEndPoint(0).ToPoint3D())
                };
            }
            else if (curve is Arc)
            {
                // The arc parameters are mirrored to match the flipped normal. Example: an arc
                // from 0 to π/2 becomes one from 3π/2 to 2π about the negated normal, with x
                // direction unchanged.
                var arc = curve as Arc;
                return new[]
                {
                    Edge_type.CreateArc(arc.Center.ToPoint3D(), arc.Normal.Negate().ToPoint3D(false),
                        arc.XDirection.ToPoint3D(false),
                        arc.Radius.FeetToMeter(), Math.PI*2 - arc.GetEndParameter(1), Math.PI*2 - arc.GetEndParameter(0))
                };
            }
            else
                try
                {
                    // Each tessellated segment has its two points swapped, but the segments stay
                    // in forward order along the curve.
                    var pnts = curve.Tessellate().ToList();
                    var result = new List<Edge_type>(pnts.Count/2);

                    for
                        (var i = 2; i < pnts.Count; i += 2)
                    {
                        var p1 = pnts[i - 2].ToPoint3D();
                        var p2 = pnts[i].ToPoint3D();
                        result.Add(new Edge_type
                        {
                            Point = new List<Point>
                            {
                                p2,
                                p1
                            }
                        });
                    }
                    if (pnts.Count%2 == 0)
                    {
                        var p1 = pnts[pnts.Count - 2].ToPoint3D();
                        var p2 = pnts[pnts.Count - 1].ToPoint3D();
                        result.Add(new Edge_type
                        {
                            Point = new List<Point>
                            {
                                p2,
                                p1
                            }
                        });
                    }
                    return result.ToArray();
                }
                catch
                {
                    throw new InvalidOperationException(string.Format("Model contains unsupported geometry: {0}",
                        curve.GetType().Name));
                }
        }

        /// <summary>
        /// CurveArray version of LowestZ: an empty array also returns double.MaxValue.
        /// </summary>
        public static double LowestZ(this CurveArray curves)
        {
            var result = double.MaxValue;
            foreach (Curve curve in curves)
            {
                var v = curve.GetEndPoint(0).Z;
                if (v < result) result = v;
                v = curve.GetEndPoint(1).Z;
                if (v < result) result = v;
            }
            return result;
        }

        /// <summary>
        /// Converts feet to meters by default. Passing false copies the raw coordinates, which is
        /// how direction vectors such as an arc normal are carried over unscaled.
        /// </summary>
        public static Point_type_3d ToPoint3D(this XYZ value, bool convertToMeters = true)
        {
            return convertToMeters
                ? new Point_type_3d(value.X.FeetToMeter(), value.Y.FeetToMeter(),
                    value.Z.FeetToMeter())
                : new Point_type_3d(value.X, value.Y, value.Z);
        }

        /// <summary>
        /// Copies by index, so the list keeps the loop order of the array.
        /// </summary>
        public static List<EdgeArray> ToList(this EdgeArrayArray a)
        {
            var result = new List<EdgeArray>();
            for (var i = 0; i < a.Size; i++) result.Add(a[i]);
            return result;
        }


        public static List<string> ParameterNames(this Element element)
        {
            var result = new List<string>();
            foreach (var parameter in element.Parameters) result.Add((parameter as Parameter).Definition.Name);
            return result;
        }

        /// <summary>
        /// Euclidean length in the vector's own units.
        /// </summary>
        public static double Length(this XYZ value)
        {
            return Math.Sqrt(value.X*value.X + value.Y*value.Y + value.Z*value.Z);
        }

        /// <summary>
        /// A zero vector divides 0 by 0 and yields NaN components.
        /// </summary>
        public static XYZ Normalized(this XYZ value)
        {
            var length = value.Length();
            return new XYZ(value.X/length, value.Y/length, value.Z/length);
        }

        /// <summary>
        /// Both points are converted to meters and compared with Point_type_3d's equality operator.
        /// </summary>
        public static bool DistEqual(this XYZ a, XYZ b)
        {
            return a.ToPoint3D() == b.ToPoint3D();
        }

        /// <summary>
        /// The length is compared with 0 through the feet distance tolerance. IsUnitVector below
        /// compares it with 1 the same way.
        /// </summary>
        public static bool IsNullVector(this XYZ v)
        {
            return v.Length().DistanceAccuracyEqual_Feet(0);
        }

        public static bool IsUnitVector(this XYZ v)
        {
            return v.Length().DistanceAccuracyEqual_Feet(1);
        }

        /// <summary>
        /// Scales by newLength divided by the current length. Example: (3, 4, 0) set to 10 uses
        /// factor 2 and gives (6, 8, 0). A zero vector gives an infinite or NaN factor.
        /// </summary>
        public static XYZ SetLength(this XYZ v, double newLength)
        {
            var currentLength = v.Length();
            var factor = newLength/currentLength;
            return v*factor;
        }

        /// <summary>
        /// Resolves the hub at the link's start and asks it for the element other than the link. If
        /// that id is not a Hub, the cast yields null and the call throws.
        /// </summary>
        public static ElementId GetStartElement(this AnalyticalLink link)
        {
            return ((link.Document.GetElement(link.StartHubId) as Hub)).GetConnectedElement(link.Id);
        }

        public static ElementId GetEndElement(this AnalyticalLink link)
        {
            return ((link.Document.GetElement(link.EndHubId) as Hub)).GetConnectedElement(link.Id);
        }


        /// <summary>
        /// The hub must expose exactly one connector whose AllRefs holds exactly two references,
        /// and the owner of the reference that is not the link is returned. If both references
        /// belong to the link, null is returned.
        /// </summary>
        public static ElementId GetConnectedElement(this Hub hub, ElementId link)
        {
            var refSets = hub.GetHubConnectorManager();
            var connectors = refSets.Connectors.ToList();
            if (connectors.Count != 1) throw new InvalidOperationException("Invalid reference set.");
            var allRefs = connectors[0].AllRefs.ToList();

            if (allRefs.Count != 2)
            {
                throw new InvalidOperationException("Invalid reference set.");
            }
            foreach (Connector cs in allRefs)
            {
                if (cs.Owner.Id != link)
                {
                    return cs.Owner.Id;
                }
            }

            return null;
        }

        public static List<Connector> ToList(this ConnectorSet cs)
        {
            var result = new List<Connector>();
            foreach (Connector c in cs) result.Add(c);
            return result;
        }

        /// <summary>
        /// Pairs each element's Identity Guid, as a string, with its ElementId. Elements without an
        /// Identity entity are skipped.
        /// </summary>
        public static List<Pair<string, ElementId>> GetFDGuidElementIdPairs(this Document document, UIApplication app)
        {
            var allElementsInCurrentView = RevitElementData.GetElements(document, app);
            var result = new List<Pair<string, ElementId>>();
            foreach (var element in allElementsInCurrentView)
            {
                var identity = element.GetEntity<Identity>();
                if (identity != null) result.Add(new Pair<string, ElementId>(identity.Guid.ToString(), element.Id));
            }
            return result;
        }

        /// <summary>
        /// Each degree-of-freedom parameter maps 0 to a rigid value and any other integer to Free.
        /// Translations use Statics.MotionRigid and rotations use Statics.RotationRigid. A missing
        /// parameter makes get_Parameter return null and the call throw.
        /// </summary>
        public static Simple_stiffness_type GetSimple_stiffness_type(this AnalyticalLinkType analyticalLinkType)
        {
            var movX = analyticalLinkType.get_Parameter(BuiltInParameter.ANALYTICAL_LINK_DOF_TX).AsInteger();
            var movY = analyticalLinkType.get_Parameter(BuiltInParameter.ANALYTICAL_LINK_DOF_TY).AsInteger();
            var movZ = analyticalLinkType.get_Parameter(BuiltInParameter.ANALYTICAL_LINK_DOF_TZ).AsInteger();

            var rotX = analyticalLinkType.get_Parameter(BuiltInParameter.ANALYTICAL_LINK_DOF_RX).AsInteger();
            var rotY = analyticalLinkType.get_Parameter(BuiltInParameter.ANALYTICAL_LINK_DOF_RY).AsInteger();
            var rotZ = analyticalLinkType.get_Parameter(BuiltInParameter.ANALYTICAL_LINK_DOF_RZ).AsInteger();

            var stiffness = new Simple_stiffness_type
            {
                Mov_x =
                    new Stiff_base_type(movX == 0 ? Statics.MotionRigid : Statics.Free),
                Mov_y =
                    new Stiff_base_type(movY == 0 ? Statics.MotionRigid : Statics.Free),
                Mov_z =
                    new Stiff_base_type(movZ == 0 ? Statics.MotionRigid : Statics.Free),
                Rot_x =
                    new Stiff_base_type(rotX == 0 ? Statics.RotationRigid : Statics.Free),
                Rot_y =
                    new Stiff_base_type(rotY == 0 ? Statics.RotationRigid : Statics.Free),
                Rot_z =
                    new Stiff_base_type(rotZ == 0 ? Statics.RotationRigid : Statics.Free)
            };
            return stiffness;
        }

        public static List<object> ToList(this ElementSet set)
        {
            var result = new List<object>();
            foreach (var o in set) result.Add(o);
            return result;
        }

        /// <summary>
        /// The length threshold here is Statics.AngleAccuracy, not the feet distance tolerance used
        /// by IsNullVector.
        /// </summary>
        public static bool IsNullVectorByEpsilon(this XYZ v)
        {
            return v.Length() <= Statics.AngleAccuracy;
        }

        /// <summary>
        /// True only for a vector that is close to (0, 0, 1) itself. Both direction and length must
        /// match, so (0, 0, 2) fails.
        /// </summary>
        public static bool IsBasisZ(this XYZ v)
        {
            return (v - XYZ.BasisZ).IsNullVectorByEpsilon();
        }

        /// <summary>
        /// Extents are returned in the box's own units, which are feet for Revit boxes.
        /// ToBoundingCuboid below converts to meters.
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

        public static BoundingCuboid ToBoundingCuboid(this BoundingBoxXYZ b)
        {
            return new BoundingCuboid(b.Min.ToPoint3D(), b.Max.ToPoint3D(), false);
        }

        /// <summary>
        ///     Bounding box of all edge.
        /// </summary>
        public static BoundingCuboid GetBoundingCuboid(this Face face, bool toMeter = true)
        {
            // The box grows from the endpoints of every edge in every loop. Only endpoints are
            // added, so the bulge of a curved edge between its ends is not included.
            var result = new BoundingCuboid(true);
            var curves = new List<Curve>();

            foreach (var edgeArray in face.EdgeLoops.ToList())
                foreach (Edge edge in edgeArray)
                {
                    var curve = edge.AsCurve();
                    result.Expand(curve.GetEndPoint(0).ToPoint3D(toMeter));
                    result.Expand(curve.GetEndPoint(1).ToPoint3D(toMeter));
                    curves.Add(curve);
                }
            return result;
        }
    }
}
