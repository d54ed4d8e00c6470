/*
 * Tracks the smallest axis-aligned box enclosing the points passed to Test, the same way the 2D
 * box does, with a Z axis added. Min and max stay null until CheckFields seeds them with
 * infinities on the first test; TestPoint then widens each axis independently. The bounds can also
 * start as a flat copy of a BoundingBox2D at z = 0. CornerPoints, EdgeMiddles and Center all build
 * new points from Min and Max, which are copies of the stored pair or Point3D.Null before any
 * point.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace PribeDex.Geometry;

public class BoundingBox3D
{
    public Point3D Min
    {
        get
        {
            if (min != null)
                return new Point3D(min);
            return Point3D.Null;
        }
    }

    public Point3D Max
    {
        get
        {
            if (max != null)
                return new Point3D(max);
            return Point3D.Null;
        }
    }

    public IEnumerable<Point3D> CornerPoints
    {
        get
        {
            var min = Min;
            var max = Max;
            // Eight corners: the first four lie at min.Z and follow the same rectangle order as
            // the 2D box, and the last four repeat that order at max.Z.
            return new List<Point3D>
            {
                new Point3D(x: min.X, y: min.Y, z: min.Z),
                new Point3D(x: min.X, y: max.Y, z: min.Z),
                new Point3D(x: max.X, y: max.Y, z: min.Z),
                new Point3D(x: max.X, y: min.Y, z: min.Z),
                new Point3D(x: min.X, y: min.Y, z: max.Z),
                new Point3D(x: min.X, y: max.Y, z: max.Z),
                new Point3D(x: max.X, y: max.Y, z: max.Z),
                new Point3D(x: max.X, y: min.Y, z: max.Z)
            };
        }
    }

    /// <summary>
    /// With min (0,0,0) and max (2,4,6), Center is (1,2,3) and the bottom layer is (1,0,0),
    /// (0,2,0), (1,4,0), (2,2,0); the vertical-edge layer sits at z 3 and the top layer at z 6.
    /// </summary>
    public IEnumerable<Point3D> EdgeMiddles
    {
        get
        {
            var min = Min;
            var max = Max;
            var center = Center;

            // Twelve points in three Z layers (min, center, max) of four each: the midpoints of the
            // bottom edges, of the vertical edges and of the top edges.
            return new List<Point3D>
            {
                new Point3D(x: center.X, y: min.Y, z: min.Z),
                new Point3D(x: min.X   , y: center.Y, z: min.Z),
                new Point3D(x: center.X, y: max.Y, z: min.Z),
                new Point3D(x: max.X   , y: center.Y, z: min.Z),
                new Point3D(x: min.X   , y: min.Y, z: center.Z),
                new Point3D(x: min.X   , y: max.Y, z: center.Z),
                new Point3D(x: max.X   , y: max.Y, z: center.Z),
                new Point3D(x: max.X   , y: min.Y, z: center.Z),
                new Point3D(x: center.X, y: min.Y, z: max.Z),
                new Point3D(x: min.X   , y: center.Y, z: max.Z),
                new Point3D(x: center.X, y: max.Y, z: max.Z),
                new Point3D(x: max.X   , y: center.Y, z: max.Z)
            };
        }
    }

    public Point3D Center
    {
        get
        {
            var min = Min;
            var max = Max;
            return new Point3D((min.X + max.X) / 2, (min.Y + max.Y) / 2, (min.Z + max.Z) / 2);
        }
    }

    public BoundingBox3D() { }

    public BoundingBox3D(IEnumerable<Point3D> points) : this()
    {
        Test(points);
    }

    /// <summary>
    /// Copies the 2D extent into the plane z = 0. Because min and max are then non-null,
    /// CheckFields will not reseed them, so later tested points widen the box starting from that
    /// flat slab.
    /// </summary>
    public BoundingBox3D(BoundingBox2D box)
    {
        this.min = new Point3D(box.Min.X, box.Min.Y, 0);
        this.max = new Point3D(box.Max.X, box.Max.Y, 0);
    }

    public void Test(Point3D point)
    {
        if (point is null)
            return;
        CheckFields();
        TestPoint(point);
    }

    public void Test(IEnumerable<Point3D> points)
    {
        if (points is null)
            return;
        if (points.Count() <= 0)
            return;
        // CheckFields runs once, and then each element goes straight to TestPoint.
        CheckFields();
        foreach (var point in points)
            TestPoint(point);
    }

    /// <summary>
    /// Each axis is widened on its own: testing (5,-1,2) against min (0,0,0) and max (2,4,6) gives
    /// min (0,-1,0) and max (5,4,6).
    /// </summary>
    private void TestPoint(Point3D point)
    {
        min.X = Math.Min(min.X, point.X);
        min.Y = Math.Min(min.Y, point.Y);
        min.Z = Math.Min(min.Z, point.Z);

        max.X = Math.Max(max.X, point.X);
        max.Y = Math.Max(max.Y, point.Y);
        max.Z = Math.Max(max.Z, point.Z);
    }

    private void CheckFields()
    {
        if (min == null || max == null)
        {
            min = new Point3D(double.PositiveInfinity, double.PositiveInfinity, double.PositiveInfinity);
            max = new Point3D(double.NegativeInfinity, double.NegativeInfinity, double.NegativeInfinity);
        }
    }

    private Point3D min = null;
    private Point3D max = null;
}
