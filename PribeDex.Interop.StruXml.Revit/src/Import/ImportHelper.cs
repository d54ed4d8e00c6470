/*
 * Cuts openings into Revit slabs and walls from StruXml contours, treating every contour after the
 * first in a list as a hole. Slab holes go to Revit as a curve loop. Wall holes must reduce to an
 * upright rectangle: RectangleWallOpeningPoints collects distinct edge points, drops points lying
 * between two others, groups the remaining four by height, and checks that each corner of one
 * group sits vertically above or below one of the other. CutHoleToWall then passes two opposite
 * corners to Revit. Each cut regenerates the document first; only the wall path reports per-hole
 * success.
 */
namespace PribeDex.Interop.StruXml.Revit.Import
{
    using Autodesk.Revit.DB;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using StruXml.Data;
    using StruXml.Data.Geometry;

    public static class ImportHelper
    {
        public static void CutHolesToSlab(Document document, Element slab, List<Contour_type> contours)
        {
            // Starts at index 1, so contours[0] is never cut; an empty or single-contour list cuts
            // nothing.
            for (int i = 1; i < contours.Count; i++)
            {
                var hole = contours[i];
                CutHoleToSlab(document, slab, hole);
            }
        }

        public static void CutHoleToSlab(Document document, Element slab, Contour_type contour)
        {
            CurveArray curveLoop = contour.ToCurveArray();
            document.Regenerate();
            // The true argument asks Revit to cut the profile perpendicular to the slab face
            // rather than vertically.
            document.Create.NewOpening(slab, curveLoop, true);
        }

        public static bool CutHolesToWall(Document document, Wall wall, List<Contour_type> contours)
        {
            bool succ = true;
            for (int i = 1; i < contours.Count; i++)
            {
                var hole = contours[i];
                // The call sits before && succ so every remaining hole is still attempted after a
                // failure; the result is false if any hole could not be cut.
                succ = CutHoleToWall(document, wall, hole) && succ;
            }
            return succ;
        }

        /// <summary>
        /// Adds rectangular opening to wall if possible
        /// </summary>
        /// <param name="document"></param>
        /// <param name="wall"></param>
        /// <param name="contour"></param>
        /// <returns>Result</returns>
        public static bool CutHoleToWall(Document document, Wall wall, Contour_type contour)
        {
            // Null means the contour is not an upright rectangle, in which case no opening is made
            // and false is returned.
            Pair<Point_type_3d, Point_type_3d> wallOpeningPoints = RectangleWallOpeningPoints(contour);

            if (wallOpeningPoints != null)
            {
                document.Regenerate();
                XYZ first = wallOpeningPoints.First.ToXYZ(true);
                XYZ second = wallOpeningPoints.Second.ToXYZ(true);
                document.Create.NewOpening(wall, first, second);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Returns two opposite corners of rectangle equal to Contour_type.
        /// </summary>
        /// <param name="contour"></param>
        /// <returns>null if not possible.</returns>
        static Pair<Point_type_3d, Point_type_3d> RectangleWallOpeningPoints(Contour_type contour)
        {
            // Any non-line edge rules the contour out, since only straight sides can form the
            // rectangle.
            if (contour.Edge.Any(x => x.Type != Edgetype.Line))
            {
                return null;
            }
            var points = new List<Point_type_3d>();
            foreach (var edge in contour.Edge)
            {
                foreach (var p in edge.Point)
                {
                    // Neighbouring edges share their end points, so a closed loop of four edges
                    // yields four distinct points here.
                    if (points.Contains(x => x == p) == false)
                    {
                        points.Add(p);
                    }
                }
            }

            // More than four points come from sides split into several edges; a point on the
            // segment between two others is unmarked, e.g. (1,0,0) between (0,0,0) and (2,0,0).
            // Each check runs against the full unfiltered list, not the points already kept.
            if (points.Count > 4)
            {
                var markedPoints = points.Select(x => new Pair<Point_type_3d, bool>(x, true)).ToList();
                foreach (var p in markedPoints)
                {
                    if (IsPointBetweenTwoOthers(p.First, points))
                    {
                        p.Second = false;
                    }
                }
                points = markedPoints.Where(x => x.Second == true).Select(x => x.First).ToList();
            }

            if (points.Count != 4)
            {
                return null;
            }

            // Groups the corners by Z, each group matched against the height of its first point.
            var heights = new List<List<Point_type_3d>>();
            foreach (var p in points)
            {
                bool added = false;
                foreach (var h in heights)
                {
                    if (Statics.EqualByDistance(p.Z, h[0].Z))
                    {
                        h.Add(p);
                        added = true;
                    }
                }
                if (!added)
                {
                    heights.Add(new List<Point_type_3d> { p });
                }
            }

            // An upright rectangle needs exactly two heights with two corners each; a horizontal
            // outline, for one, yields a single group and fails here.
            if (heights.Count != 2 || heights[0].Count != 2)
            {
                return null;
            }

            // If heights[0][0] is vertically aligned with heights[1][0], the diagonal runs to
            // heights[1][1]; e.g. groups (0,0,0),(2,0,0) and (0,0,3),(2,0,3) return (0,0,0) and
            // (2,0,3).
            if (Statics.EqualByDistance(heights[0][0].X, heights[1][0].X) &&
                Statics.EqualByDistance(heights[0][0].Y, heights[1][0].Y) &&
                Statics.EqualByDistance(heights[0][1].X, heights[1][1].X) &&
                Statics.EqualByDistance(heights[0][1].Y, heights[1][1].Y))
            {
                return new Pair<Point_type_3d, Point_type_3d>(heights[0][0], heights[1][1]);
            }
            // Otherwise the second group is listed in opposite order, so heights[1][0] is the
            // corner diagonal to heights[0][0].
            if (Statics.EqualByDistance(heights[0][0].X, heights[1][1].X) &&
                Statics.EqualByDistance(heights[0][0].Y, heights[1][1].Y) &&
                Statics.EqualByDistance(heights[0][1].X, heights[1][0].X) &&
                Statics.EqualByDistance(heights[0][1].Y, heights[1][0].Y))
            {
                return new Pair<Point_type_3d, Point_type_3d>(heights[0][0], heights[1][0]);
            }

            // Two heights without vertical alignment, such as a sloped outline, cannot become a
            // wall opening.
            return null;
        }

        /// <summary>
        /// Returns true when p lies on the straight segment between some other pair, detected by
        /// the two partial distances summing to the full distance.
        /// </summary>
        static bool IsPointBetweenTwoOthers(Point_type_3d p, List<Point_type_3d> points)
        {
            foreach (var p1 in points)
            {
                foreach (var p2 in points)
                {
                    if (p1 != p2 && p1 != p && p2 != p)
                    {
                        var d12 = (p2 - p1).Length();
                        var d1p = (p - p1).Length();
                        var dp2 = (p2 - p).Length();
                        if (Statics.EqualByDistance(d1p + dp2, d12))
                        {
                            return true;
                        }
                    }
                }
            }
            return false;
        }
    }
}
