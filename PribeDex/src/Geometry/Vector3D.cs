/*
 * A Point3D that adds a Euclidean length: (3, 4, 0) has length 5.
 */
using System.Diagnostics;

namespace PribeDex.Geometry;

[DebuggerDisplay("X = {X}; Y = {Y}; Z = {Z}")]
public class Vector3D : Point3D
{
    public double Length
    {
        get { return System.Math.Sqrt((X * X) + (Y * Y) + (Z * Z)); }
    }

    public Vector3D(double x, double y, double z) : base(x, y, z) { }
}
