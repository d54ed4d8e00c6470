/*
 * A mutable 2D point class. Each read of Null builds a new (0, 0) point, so changing one never
 * affects another.
 */
using System.Diagnostics;

namespace PribeDex.Geometry;

[DebuggerDisplay("X = {X}; Y = {Y}")]
public class Point2D
{
    public static Point2D Null
    {
        get { return new Point2D(); }
    }

    public double X { get; set; }

    public double Y { get; set; }

    public Point2D() { }

    public Point2D(double x, double y)
    {
        X = x;
        Y = y;
    }

    public Point2D(Point2D p) : this(p.X, p.Y) { }
}
