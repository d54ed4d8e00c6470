/*
 * Pulls export data out of Revit analytical models: end releases for bars, edge contours for slabs
 * and walls, and vertical alignment for floors and walls. The contour methods read the active
 * analytical curves, or for slabs the solid geometry. They put the curves into loops with
 * ContourHelper.SortCurves or SimpleRegion.GetRegions, and turn each Revit curve into Edge_type
 * items with the ToEdge, ToStraightEdge or ToEdgeReversed extensions. GetSlabContours uses the
 * curve-based GetSlabContours_Old as a fallback when building from geometry throws. The
 * eccentricity methods map the alignment method and Z projection to Ver_align and throw
 * ArgumentException for values they do not handle.
 */
using PribeDex.Interop.StruXml.Data;
using PribeDex.Interop.StruXml.Data.Geometry;
using PribeDex.Interop.StruXml.Revit.Data;
using PribeDex.Interop.StruXml.Revit.Properties;
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;
using Point = Autodesk.Revit.DB.Point;

namespace PribeDex.Interop.StruXml.Revit.Export
{
    /// <summary>
    /// Holds no state; each method works only from the analytical model passed to it.
    /// </summary>
    static class AnalyticalDataExtractor
    {
        /// <summary>
        /// Calculates value for <see cref="Bar_type.Releases"/> property based on <paramref name="analyticalModel"/> and family category.
        /// </summary>
        public static Releases GetReleases(AnalyticalModel analyticalModel)
        {
            // The category decides whether releases apply at all. Only analytical beams, braces
            // and columns get a Releases object.
            BuiltInCategory category = analyticalModel.GetBuiltInCategory();

            // Each of the six degrees of freedom at end 0 (start) and end 1 (end) is read as an
            // integer parameter. Only the value 1 counts as released (true); any other value gives
            // false.
            if (category == BuiltInCategory.OST_AnalyticalBeams || category == BuiltInCategory.OST_AnalyticalBraces)
            {
                // StartRelease = { ... } is a nested object initializer without new, so it sets
                // properties on the objects that Releases already exposes. The Releases
                // constructor must create StartRelease and EndRelease, or this throws
                // NullReferenceException.
                return new Releases
                {
                    StartRelease =
                    {
                        Fx = analyticalModel.get_Parameter(BuiltInParameter.CurveInstanceParameters_End0ReleaseNoCut_x).AsInteger() == 1,
                        Fy = analyticalModel.get_Parameter(BuiltInParameter.CurveInstanceParameters_End0ReleaseNoCut_y).AsInteger() == 1,
                        Fz = analyticalModel.get_Parameter(BuiltInParameter.CurveInstanceParameters_End0ReleaseNoCut_z).AsInteger() == 1,
                        Mx = analyticalModel.get_Parameter(BuiltInParameter.CurveInstanceParameters_End0ReleaseNoCut_xx).AsInteger() == 1,
                        My = analyticalModel.get_Parameter(BuiltInParameter.CurveInstanceParameters_End0ReleaseNoCut_yy).AsInteger() == 1,
                        Mz = analyticalModel.get_Parameter(BuiltInParameter.CurveInstanceParameters_End0ReleaseNoCut_zz).AsInteger() == 1
                    },
                    EndRelease =
                    {
                        Fx = analyticalModel.get_Parameter(BuiltInParameter.CurveInstanceParameters_End1ReleaseNoCut_x).AsInteger() == 1,
                        Fy = analyticalModel.get_Parameter(BuiltInParameter.CurveInstanceParameters_End1ReleaseNoCut_y).AsInteger() == 1,
                        Fz = analyticalModel.get_Parameter(BuiltInParameter.CurveInstanceParameters_End1ReleaseNoCut_z).AsInteger() == 1,
                        Mx = analyticalModel.get_Parameter(BuiltInParameter.CurveInstanceParameters_End1ReleaseNoCut_xx).AsInteger() == 1,
                        My = analyticalModel.get_Parameter(BuiltInParameter.CurveInstanceParameters_End1ReleaseNoCut_yy).AsInteger() == 1,
                        Mz = analyticalModel.get_Parameter(BuiltInParameter.CurveInstanceParameters_End1ReleaseNoCut_zz).AsInteger() == 1
                    }
                };
            }

            // Columns read exactly the same parameters as beams and braces, so the result is the
            // same mapping. Only the order in which the two ends are filled differs.
            if (category == BuiltInCategory.OST_AnalyticalColumns)
            {
                return new Releases
                {
                    EndRelease =
                    {
                        Fx = analyticalModel.get_Parameter(BuiltInParameter.CurveInstanceParameters_End1ReleaseNoCut_x).AsInteger() == 1,
                        Fy = analyticalModel.get_Parameter(BuiltInParameter.CurveInstanceParameters_End1ReleaseNoCut_y).AsInteger() == 1,
                        Fz = analyticalModel.get_Parameter(BuiltInParameter.CurveInstanceParameters_End1ReleaseNoCut_z).AsInteger() == 1,
                        Mx = analyticalModel.get_Parameter(BuiltInParameter.CurveInstanceParameters_End1ReleaseNoCut_xx).AsInteger() == 1,
                        My = analyticalModel.get_Parameter(BuiltInParameter.CurveInstanceParameters_End1ReleaseNoCut_yy).AsInteger() == 1,
                        Mz = analyticalModel.get_Parameter(BuiltInParameter.CurveInstanceParameters_End1ReleaseNoCut_zz).AsInteger() == 1
                    },
                    StartRelease =
                    {
                        Fx = analyticalModel.get_Parameter(BuiltInParameter.CurveInstanceParameters_End0ReleaseNoCut_x).AsInteger() == 1,
                        Fy = analyticalModel.get_Parameter(BuiltInParameter.CurveInstanceParameters_End0ReleaseNoCut_y).AsInteger() == 1,
                        Fz = analyticalModel.get_Parameter(BuiltInParameter.CurveInstanceParameters_End0ReleaseNoCut_z).AsInteger() == 1,
                        Mx = analyticalModel.get_Parameter(BuiltInParameter.CurveInstanceParameters_End0ReleaseNoCut_xx).AsInteger() == 1,
                        My = analyticalModel.get_Parameter(BuiltInParameter.CurveInstanceParameters_End0ReleaseNoCut_yy).AsInteger() == 1,
                        Mz = analyticalModel.get_Parameter(BuiltInParameter.CurveInstanceParameters_End0ReleaseNoCut_zz).AsInteger() == 1
                    }
                };
            }

            // Any other category, for example a surface element, gives null, and callers must
            // handle that.
            return null;
        }

        /// <summary>
        /// Calculates value for <see cref="Contour_type.Edge"/> property based on <paramref name="analyticalModel"/> curves.
        /// </summary>
        /// <remarks>This method doesn't validate lengths and only sorts received curves. If there is an empty gap in curves it will not be detected and that curve will not be export at all.</remarks>
        public static List<Contour_type> GetSlabContours_Old(AnalyticalModel analyticalModel)
        {
            var curves = analyticalModel.GetCurves(AnalyticalCurveType.ActiveCurves).ToList();
            // A model with no active curves is reported with the localized LackOfAnalyticalModel
            // message instead of producing an empty contour list.
            if (curves.Count == 0)
            {
                throw new InvalidOperationException(Resources.LackOfAnalyticalModel);
            }

            // SortCurves returns false when the curves cannot be put in order. On success, result
            // holds one curve group per loop, and each group becomes one Contour_type.
            if (!ContourHelper.SortCurves(ref curves, true, out var result))
            {
                throw new InvalidOperationException("Could not sort curves.");
            }

            var list = new List<Contour_type>(result.Count);
            foreach (var collection in result)
            {
                // The capacity is the total curve count of the model, only a size hint. ToEdge can
                // add more than one edge per curve.
                var contour = new Contour_type
                {
                    Edge = new List<Edge_type>(curves.Count)
                };

                foreach (var curve in collection.Collection)
                {
                    contour.Edge.AddRange(curve.ToEdge());
                }

                list.Add(contour);
            }

            return list;
        }
        
        /// <summary>
        /// Returns one inner list per region found, each holding that region's contours.
        /// </summary>
        public static List<List<Contour_type>> GetSlabContours(AnalyticalModel analyticalModel)
        {
            // Fine detail level is requested so the returned geometry includes the full solid.
            Options options = new Options {DetailLevel = ViewDetailLevel.Fine};
            // Only Solid geometry objects are kept; the as cast after the is filter never yields
            // null.
            var gem = analyticalModel.get_Geometry(options).Where(x => x is Solid).Select(x => x as Solid).ToList();
            if (gem.Count == 0)
                throw new InvalidOperationException("Missing geometry!");
            // Only the first face of the first solid is used. Its edge loops feed both the main
            // path and the straight-edge retry below. This line runs before the try, so a failure
            // here is not handled by the fallback.
            var edges = gem[0].Faces[0].EdgeLoops.ToList();
            try
            {
                // All loops are flattened into one edge list. GetRegions regroups the edges into
                // regions and contours, so the loop boundaries from Revit are not kept.
                var regions = new List<Edge_type>();
                foreach (var arr in edges)
                {
                    foreach (Edge edge in arr)
                    {
                        regions.AddRange(edge.AsCurve().ToEdge());
                    }
                }

                return SimpleRegion.GetRegions(regions).Select(x => x.Contours).ToList();
            }
            
            catch (Exception ex)
            {
                // This fallback throws InvalidOperationException itself when there are no active
                // curves or they cannot be sorted.
                var old = GetSlabContours_Old(analyticalModel);
                bool valid = true;
                // The first contour's bounding cuboid serves as the container for every other
                // contour.
                var cuboid = old[0].GetCuboid();
                // Every edge of each later contour must lie inside that cuboid. The first edge
                // outside it sets valid to false and the goto leaves both loops at once. With
                // three contours, edges of contours 1 and 2 are checked, and one stray edge in
                // contour 2 ends the check.
                for (int i = 1; i < old.Count; i++)
                {
                    foreach (var edge in old[i].Edge)
                    {
                        valid = cuboid.Contains(edge.GetCuboid());
                        if (!valid)
                            goto endFor;
                    }
                }
                
                // With a single contour the loop never runs, so valid stays true and that contour
                // is returned as one region.
                endFor:
                if (valid)
                    return new List<List<Contour_type>>() { old };
                
                // If the curve contours fail the containment test, the same face edge loops are
                // rebuilt with ToStraightEdge and grouped again. An exception here is not caught.
                var regions = new List<Edge_type>();
                foreach (var arr in edges)
                {
                    foreach (Edge edge in arr)
                    {
                        regions.AddRange(edge.AsCurve().ToStraightEdge());
                    }
                }
                
                return SimpleRegion.GetRegions(regions).Select(x => x.Contours).ToList();
            }
        }

        public static List<Contour_type> GetWallContours(AnalyticalModel analyticalModel)
        {
            var curves = analyticalModel.GetCurves(AnalyticalCurveType.ActiveCurves).ToList();
            if (curves.Count == 0)
            {
                throw new InvalidOperationException(Resources.LackOfAnalyticalModel);
            }

            // The flag passed here is false, whereas the slab fallback passes true.
            if (!ContourHelper.SortCurves(ref curves, false, out var result))
            {
                throw new InvalidOperationException("Could not sort curves.");
            }

            var list = new List<Contour_type>(result.Count);
            // The first contour's normal becomes the reference for all later contours.
            Point_type_3d firstNormal = null;
            for (var i = 0; i < result.Count; i++)
            {
                var collection = result[i];

                var contour = new Contour_type
                {
                    Edge = new List<Edge_type>(curves.Count)
                };


                foreach (var curve in collection.Collection)
                {
                    contour.Edge.AddRange(curve.ToEdge());
                }

                var normal = contour.GetNormal();
                if (i == 0)
                {
                    firstNormal = normal;
                }
                else
                {
                    // Only later contours whose normal equals the reference by angle are changed.
                    // The first contour, and any contour with a different normal, keep the edges
                    // ToEdge produced.
                    if (normal.EqualByAngle(firstNormal))
                    {
                        // Force normal accuracy.
                        contour.InvertRounding();
                    }
                }

                list.Add(contour);
            }

            return list;
        }

        /// <summary>
        /// Same result shape as GetWallContours, but every non-line curve is first split into
        /// straight segments, and each loop is emitted in reversed edge order.
        /// </summary>
        public static List<Contour_type> GetWallContours_Straight(AnalyticalModel analyticalModel)
        {
            var curves = analyticalModel.GetCurves(AnalyticalCurveType.ActiveCurves).ToList();
            if (curves.Count == 0)
            {
                throw new InvalidOperationException(Resources.LackOfAnalyticalModel);
            }

            var curvesL = new List<Curve>();
            foreach (var curve in curves)
            {
                // Lines pass through unchanged.
                if (curve is Line)
                    curvesL.Add(curve);
                else
                {
                    // Tessellate returns points along the curve, and each consecutive pair becomes
                    // one bound line. Five points give four lines.
                    var pts = curve.Tessellate();
                    for (var i = 1; i < pts.Count; i++)
                    {
                        curvesL.Add(Line.CreateBound(pts[i - 1], pts[i]));
                    }
                }
            }
            // Sorting works on the line-only list, so every contour edge comes from a straight
            // segment.
            if (!ContourHelper.SortCurves(ref curvesL, false, out var result))
            {
                throw new InvalidOperationException("Could not sort curves.");
            }

            var list = new List<Contour_type>(result.Count);
            foreach (var collection in result)
            {
                var contour = new Contour_type
                {
                    Edge = new List<Edge_type>(curvesL.Count)
                };

                foreach (var curve in collection.Collection)
                {
                    // ToEdgeReversed is applied to each curve. Reversing the whole list afterwards
                    // puts the last curve's edges first.
                    contour.Edge.AddRange(curve.ToEdgeReversed());
                }

                contour.Edge.Reverse();
                list.Add(contour);
            }

            

            return list;
        }

        /// <summary>
        /// Calculates vertical alignment of a floor based on the analytical alignment method and projection of <paramref name="analyticalModel"/>.
        /// </summary>
        public static Ver_align GetFloorEccentricity(AnalyticalModel analyticalModel)
        {
            // The model must be an AnalyticalModelSurface. Otherwise the as cast yields null and
            // reading AlignmentMethod throws NullReferenceException.
            var surface = analyticalModel as AnalyticalModelSurface;
            switch (surface.AlignmentMethod)
            {
                // Manual, GeometricLocation and VolumeCenter all map to Center; only the
                // Projection method can give Top or Bottom.
                case AnalyticalAlignmentMethod.Manual:
                    return Ver_align.Center;
                case AnalyticalAlignmentMethod.GeometricLocation:
                    return Ver_align.Center;
                case AnalyticalAlignmentMethod.Projection:
                    switch (surface.ProjectionZ)
                    {
                        // Top, ManualArbitrary and Average map to Center, Bottom maps to Bottom,
                        // and HostFace maps to Top.
                        case SurfaceElementProjectionZ.Top:
                        case SurfaceElementProjectionZ.ManualArbitrary:
                        case SurfaceElementProjectionZ.Average:
                            return Ver_align.Center;
                        case SurfaceElementProjectionZ.Bottom:
                            return Ver_align.Bottom;
                        case SurfaceElementProjectionZ.HostFace:
                            return Ver_align.Top;
                        default:
                            // Any other projection value throws, with the value formatted into the
                            // localized message.
                            throw new ArgumentException(string.Format(Resources.UnsupportedAnalyticalProjection, surface.ProjectionZ));
                    }
                case AnalyticalAlignmentMethod.VolumeCenter:
                    return Ver_align.Center;
                default:
                    throw new ArgumentException(string.Format(Resources.UnsupportedAnalyticalProjection, surface.AlignmentMethod));
            }
        }

        /// <summary>
        /// Calculates vertical alignment of a wall based on the analytical alignment method of <paramref name="analyticalModel"/> and the position of its element relative to the local coordinate system.
        /// </summary>
        public static Ver_align GetWallEccentricity(AnalyticalModel analyticalModel)
        {
            // Same precondition as GetFloorEccentricity: a non-surface model makes surface null
            // and the switch throws.
            var surface = analyticalModel as AnalyticalModelSurface;
            switch (surface.AlignmentMethod)
            {
                case AnalyticalAlignmentMethod.Manual:
                    return Ver_align.Center;
                case AnalyticalAlignmentMethod.GeometricLocation:
                    return Ver_align.Center;
                case AnalyticalAlignmentMethod.Projection:
                    switch (surface.ProjectionZ)
                    {
                        case SurfaceElementProjectionZ.Top:
                        case SurfaceElementProjectionZ.ManualArbitrary:
                        case SurfaceElementProjectionZ.Average:
                            return Ver_align.Center;
                        // Every projection other than Top, ManualArbitrary and Average, including
                        // Bottom and HostFace, is decided by geometry instead of by enum value.
                        default:
                        {
                            // GetElementId gives the physical element this analytical model
                            // belongs to. Both bounding boxes are taken with a null view, so they
                            // are model extents.
                            var e = analyticalModel.Document.GetElement(analyticalModel.GetElementId());
                            var box1 = analyticalModel.get_BoundingBox(null);
                            XYZ center1 = (box1.Min + box1.Max) / 2;
                            var box2 = e.get_BoundingBox(null);
                            XYZ center2 = (box2.Min + box2.Max) / 2;
                            // The unit vector points from the analytical model's center to the
                            // physical element's center. It shows on which side of the analytical
                            // surface the wall body lies.
                            var lastVector = (center2 - center1).Normalized();
                            var n1 = lastVector.ToPoint3D();
                            var n2 = analyticalModel.GetLocalCoordinateSystem().BasisZ.ToPoint3D();

                            // If the body lies along the local Z axis the wall is Top, and if it
                            // lies against it the wall is Bottom. Any other direction, such as an
                            // offset not parallel to Z, throws ArgumentException.
                            if (n2 == n1)
                                return Ver_align.Top;
                            if (n2 == -n1)
                                return Ver_align.Bottom;
                            throw new ArgumentException(string.Format(Resources.UnsupportedAnalyticalProjection, surface.ProjectionZ));
                        }
                    }

                case AnalyticalAlignmentMethod.VolumeCenter:
                    return Ver_align.Center;
                default:
                    throw new ArgumentException(string.Format(Resources.UnsupportedAnalyticalProjection, surface.AlignmentMethod));
            }
        }

        /// <summary>
        /// Gets list of contours from analytical element curves.
        /// </summary>
        /// <param name="curves">Analytical element curves to create contours from.</param>
        /// <returns>List of contours sorted by area size.</returns>
        private static List<ContourHelper> GetContours(IEnumerable<Curve> curves)
        {
            // Works on a copy of the input, so the caller's sequence is not consumed or altered.
            var list = new List<ContourHelper>();
            var collection = curves.ToList();

            // Each pass removes at least its seed curve, so the loop ends after at most one pass
            // per curve. Each chain becomes one ContourHelper before FindLargestCountour reorders
            // the list.
            while (collection.Count > 0)
            {
                var curve = collection[0];
                collection.RemoveAt(0);
                var result = new List<Curve>
                {
                    curve
                };
                GetLoop(curve, ref collection, ref result);
                var contour = new ContourHelper(result);
                list.Add(contour);
            }

            ContourHelper.FindLargestCountour(ref list, true);
            return list;
        }

        /// <summary>
        /// Follows curves whose start point almost equals the current curve's end point, moving
        /// each one from collection to result, and stops when collection is empty or no curve
        /// connects. Only forward orientation matches: with A (0,0)→(1,0), B (1,0)→(1,1) and C
        /// (0,0)→(1,1), the chain is A then B. C is not picked up because its start does not touch
        /// B's end, so it seeds a separate contour.
        /// </summary>
        private static void GetLoop(Curve curve, ref List<Curve> collection, ref List<Curve> result)
        {
            if (collection.Count == 0)
            {
                return;
            }

            var end = curve.GetEndPoint(1);
            // Find returns the first matching curve in list order, so when several curves start at
            // the same point the earliest one wins.
            var nextCurve = collection.Find(curveItem => curveItem.GetEndPoint(0).IsAlmostEqualTo(end));
            if (nextCurve == null)
            {
                return;
            }

            // The curve is removed before recursing so it cannot be chained twice. Recursion depth
            // equals the chain length.
            collection.Remove(nextCurve);
            result.Add(nextCurve);
            GetLoop(nextCurve, ref collection, ref result);
        }
    }
}
