/*
 * A mutable 3D point class. Each read of Null builds a new (0, 0, 0) point, and the copy
 * constructor copies all three coordinates.
 */
using System.Diagnostics;

namespace PribeDex.Geometry;

[DebuggerDisplay("X = {X}; Y = {Y}; Z = {Z}")]
public class Point3D
{
    public static Point3D Null
    {
        get { return new Point3D(); }
    }

    public double X { get; set; }

    public double Y { get; set; }

    public double Z { get; set; }

    public Point3D() { }

    public Point3D(double x, double y, double z)
    {
        X = x;
        Y = y;
        Z = z;
    }

    public Point3D(Point3D p) : this(p.X, p.Y, p.Z) { }
}
