/*
 * Tracks the smallest axis-aligned rectangle that encloses every non-null point passed to Test,
 * either through the points constructor or through later calls. The stored min and max stay null
 * until the first point arrives. CheckFields then seeds them with infinities, so TestPoint can
 * widen them with a plain Min/Max on each axis. Min, Max, CornerPoints, EdgeMiddles and Center all
 * build new points from that stored pair.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace PribeDex.Geometry;

public class BoundingBox2D
{
    /// <summary>
    /// Returns a new Point2D built from the stored minimum, so callers who edit it do not move the
    /// box; before any point has been tested it returns Point2D.Null.
    /// </summary>
    public Point2D Min
    {
        get
        {
            if (min != null)
                return new Point2D(min);
            return Point2D.Null;
        }
    }

    public Point2D Max
    {
        get
        {
            if (max != null)
                return new Point2D(max);
            return Point2D.Null;
        }
    }

    public IEnumerable<Point2D> CornerPoints
    {
        get
        {
            var min = Min;
            var max = Max;
            // The corners run min, top-left, max, bottom-right: min (1,-1) and max (3,2) give
            // (1,-1), (1,2), (3,2), (3,-1).
            return new List<Point2D>
                {
                    min,
                    new Point2D(x: min.X, y: max.Y),
                    max,
                    new Point2D(x: max.X, y: min.Y)
                };
        }
    }

    public IEnumerable<Point2D> EdgeMiddles
    {
        get
        {
            var min = Min;
            var max = Max;

            // With min (1,-1) and max (3,2), bottom is (2,-1) and right is (3,0.5); top (2,2) and
            // left (1,0.5) reuse their coordinates.
            var bottom = new Point2D((min.X + max.X) / 2, min.Y);
            var right = new Point2D(max.X, (min.Y + max.Y) / 2);
            return new List<Point2D>
                {
                    bottom,
                    right,
                    new Point2D(x: bottom.X, y: max.Y),
                    new Point2D(x: min.X, y: right.Y)
                };
        }
    }

    public Point2D Center
    {
        get
        {
            var min = Min;
            var max = Max;
            return new Point2D((min.X + max.X) / 2, (min.Y + max.Y) / 2);
        }
    }

    public BoundingBox2D() { }

    public BoundingBox2D(IEnumerable<Point2D> points) : this()
    {
        Test(points);
    }

    public void Test(Point2D point)
    {
        if (point is null)
            return;
        CheckFields();
        TestPoint(point);
    }

    public void Test(IEnumerable<Point2D> points)
    {
        if (points is null)
            return;
        // Count() enumerates the sequence once before the loop enumerates it again, and each
        // element goes through Test, which skips null points.
        if (points.Count() <= 0)
            return;
        CheckFields();
        foreach (var point in points)
            Test(point);
    }

    private void TestPoint(Point2D point)
    {
        min.X = Math.Min(min.X, point.X);
        min.Y = Math.Min(min.Y, point.Y);

        max.X = Math.Max(max.X, point.X);
        max.Y = Math.Max(max.Y, point.Y);
    }

    private void CheckFields()
    {
        // Positive infinity in min and negative infinity in max make the first tested point both
        // bounds, so (1,2) gives min (1,2) and max (1,2).
        if (min is null || max is null)
        {
            min = new Point2D(double.PositiveInfinity, double.PositiveInfinity);
            max = new Point2D(double.NegativeInfinity, double.NegativeInfinity);
        }
    }

    private Point2D min = null;
    private Point2D max = null;
}
