/*
 * Cuts openings into imported Revit slabs and walls from StruXml contour lists, skipping the
 * contour at index 0 of each list. Slab holes are cut from a curve array built from the whole
 * contour. Wall holes are cut only when a contour reduces to a vertical rectangle, which is passed
 * to Revit as two diagonal corners. The document is regenerated before each opening is created.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PribeDex.Interop.StruXml.Data;
using PribeDex.Interop.StruXml.Data.Geometry;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;
using PribeDex.Interop.StruXml.Revit.ViewModels.Import;

namespace PribeDex.Interop.StruXml.Revit.Import
{
  public static class ImportHelper
  {
    /// <summary>
    /// Only contours from index 1 onward are cut, so a list with zero or one contour cuts nothing.
    /// </summary>
    public static void CutHolesToSlab(Document document, Element slab, List<Contour_type> contours)
    {
      for (int i = 1; i < contours.Count; i++) CutHoleToSlab(document, slab, contours[i]);
    }

    public static void CutHoleToSlab(Document document, Element slab, Contour_type contour)
    {
      CurveArray curveArray = contour.ToCurveArray(document);
      document.Regenerate();
      // The final true asks Revit to cut the opening perpendicular to the slab face.
      document.Create.NewOpening(slab, curveArray, true);
    }

    public static bool CutHolesToWall(Document document, Wall wall, List<Contour_type> contours)
    {
      bool result = true;
      // Every contour is still tried after a failure, and false means at least one of them could
      // not be cut.
      for (int i = 1; i < contours.Count; i++) if (!CutHoleToWall(document, wall, contours[i])) result = false;
      return result;
    }

    public static bool CutHoleToWall(Document document, Wall wall, Contour_type contour)
    {
      // A null result means the contour is not a rectangle that can be cut, and no opening is
      // made.
      Pair<Point_type_3d, Point_type_3d> recWall = RectangleWallOpeningPoints(contour);

      if (recWall != null)
      {
        document.Regenerate();
        XYZ p1 = recWall.First.ToXYZ(true);
        XYZ p2 = recWall.Second.ToXYZ(true);
        document.Create.NewOpening(wall, p1, p2);
        return true;
      }
      return false;
    }

    /// <summary>
    /// Returns null unless every edge is of type L and the distinct corners form two equal-size
    /// groups at two heights with matching plan positions. The result holds one corner from each
    /// height, on opposite sides.
    /// </summary>
    private static Pair<Point_type_3d, Point_type_3d> RectangleWallOpeningPoints(Contour_type contour)
    {
      foreach(Edge_type edge in contour.Edge) if(edge.Type != Edgetype.L) return null;
      List<Point_type_3d> points = new List<Point_type_3d>();

      foreach (Edge_type edge in contour.Edge)
      {
        foreach (Point_type_3d p in edge.Point)
        {
          if (!points.Contains(x => x == p)) points.Add(p);
        }
      }

      // Points lying on a segment between two other points are dropped, leaving only true corners.
      if (points.Count > 4)
      {
        List<Pair<Point_type_3d, bool>> points2 = points.Select(x => new Pair<Point_type_3d, bool>(x, true)).ToList();
        foreach (var point in points2)
        {
          if (IsPointBetweenTwoOthers(point.First, points))
          {
            point.Second = false;

          }
        }
        points = points2.Where(x => x.Second).Select(x => x.First).ToList();
      }
      

      if (points.Count != 4) return null;

      List<List<Point_type_3d>> pairs = new List<List<Point_type_3d>>();

      foreach (Point_type_3d p in points)
      {
        bool found = false;
        foreach (List<Point_type_3d> pair in pairs)
        {
          // Points are grouped by Z within the distance tolerance, so a rectangle gives a bottom
          // pair and a top pair.
          if (p.Z.DistanceAccuracyEqual(pair[0].Z))
          {
            pair.Add(p);
            found = true;
          }
        }
        if (!found) pairs.Add(new List<Point_type_3d> { p });
      }

      if (pairs.Count != 2 ||
        pairs[0].Count != 2) return null;

      // Tries both pairings of bottom and top corners. For example, bottom (0,0,0),(2,0,0) and top
      // (0,0,3),(2,0,3) match on the first test and return (0,0,0) and (2,0,3).
      if (pairs[0][0].X.DistanceAccuracyEqual(pairs[1][0].X) &&
        pairs[0][0].Y.DistanceAccuracyEqual(pairs[1][0].Y) &&
        pairs[0][1].X.DistanceAccuracyEqual(pairs[1][1].X) &&
        pairs[0][1].Y.DistanceAccuracyEqual(pairs[1][1].Y))
      {
        return new Pair<Point_type_3d, Point_type_3d>(pairs[0][0], pairs[1][1]);
      }

      if (pairs[0][0].X.DistanceAccuracyEqual(pairs[1][1].X) &&
        pairs[0][0].Y.DistanceAccuracyEqual(pairs[1][1].Y) &&
        pairs[0][1].X.DistanceAccuracyEqual(pairs[1][0].X) &&
        pairs[0][1].Y.DistanceAccuracyEqual(pairs[1][0].Y))
      {
        return new Pair<Point_type_3d, Point_type_3d>(pairs[0][0], pairs[1][0]);
      }

      return null;
    }

    /// <summary>
    /// True when some pair of other points p2 and p3 has |p2-p| + |p-p3| equal to |p2-p3| within
    /// the tolerance. For example, (1,0,0) lies between (0,0,0) and (2,0,0) because 1 + 1 = 2.
    /// </summary>
    private static bool IsPointBetweenTwoOthers(Point_type_3d p, List<Point_type_3d> points)
    {
      foreach (Point_type_3d p2 in points)
      {
        foreach (Point_type_3d p3 in points)
        {
          if (p2 != p3 && p2 != p && p3 != p)
          {
            double realDist = (p3 - p2).Length();
            double p2pdist = (p - p2).Length();
            double p3pdist = (p3 - p).Length();

            if ((p2pdist + p3pdist).DistanceAccuracyEqual(realDist)) return true;
          }
        }
      }

      return false;
    }
  }
}
