/*
 * Adds vector arithmetic to the Point2D coordinates: length, unit direction, dot product, and a
 * cross product returned as a Vector3D with only a Z value. The parallel and perpendicular tests
 * and the angle all work on unit vectors and compare against Accy.accLenM. The operators map onto
 * these methods: vector*vector is Dot, ^ is Cross, and a scalar scales either way round.
 */
using System.Diagnostics;

namespace PribeDex.Geometry;

[DebuggerDisplay("X = {X}; Y = {Y}")]
public class Vector2D : Point2D
{
    public static Vector2D Null
    {
        get { return new Vector2D(); }
    }

    public static Vector2D UnitX
    {
        get { return new Vector2D(x: 1, y: 0); }
    }

    public static Vector2D UnitY
    {
        get { return new Vector2D(x: 0, y: 1); }
    }

    /// <summary>
    /// Divides by the length: (3,4) has length 5 and gives (0.6,0.8). Vectors shorter than accLenM
    /// (0.0001) return Null instead of being divided.
    /// </summary>
    public Vector2D Unit
    {
        get
        {
            var len = Length;
            if (len < Accy.accLenM)
                return Vector2D.Null;
            return new Vector2D(x: X / len, y: Y / len);
        }
    }

    public double Length
    {
        get
        {
            return System.Math.Sqrt((X * X) + (Y * Y));
        }
    }

    public Vector2D() : base() { }

    public Vector2D(double x, double y) : base(x, y) { }

    public Vector2D(Point2D p) : base(p) { }

    public Vector2D(Vector2D v) : base(v.X, v.Y) { }

    public double Dot(Vector2D other)
    {
        return X * other.X + Y * other.Y;
    }

    /// <summary>
    /// z = X·other.Y − Y·other.X. For example, (1,0) ^ (0,1) gives z = 1, and z is positive when
    /// other turns counter-clockwise from this vector.
    /// </summary>
    public Vector3D Cross(Vector2D other)
    {
        var z = X * other.Y - Y * other.X;
        return new Vector3D(0, 0, z);
    }

    public bool Perpendicular(Vector2D other)
    {
        return System.Math.Abs(Unit.Cross(other.Unit).Length - 1.0) < Accy.accLenM;
    }

    public bool Parallel(Vector2D other)
    {
        // Taking the absolute value of the dot product makes opposite directions count as
        // parallel: for (1,0) and (-2,0) the unit dot is -1, and its absolute value is 1.
        return System.Math.Abs(System.Math.Abs(Unit.Dot(other.Unit)) - 1.0) < Accy.accLenM;
    }

    public static double Angle(Vector2D v1, Vector2D v2)
    {
        // Clamping keeps rounding noise just past ±1 from making Acos return NaN. The result is in
        // radians from 0 to π; for (1,0) and (0,1) it is π/2.
        return System.Math.Acos(System.Math.Clamp(v1.Unit * v2.Unit, -1.0, 1.0));
    }

    public static Vector2D operator *(double scale, Vector2D v)
    {
        return new Vector2D(scale * v.X, scale * v.Y);

    }

    public static Vector2D operator *(Vector2D v, double scale)
    {
        return new Vector2D(scale * v.X, scale * v.Y);

    }

    public static double operator *(Vector2D v1, Vector2D v2)
    {
        return v1.Dot(v2);
    }

    public static Vector3D operator ^(Vector2D v1, Vector2D v2)
    {
        return v1.Cross(v2);
    }

	public static Vector2D operator -(Vector2D v)
	{
        return new Vector2D(-v.X, -v.Y);
	}
}
