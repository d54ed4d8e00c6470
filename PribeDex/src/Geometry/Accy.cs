namespace PribeDex.Geometry;

/// <summary>
/// Class containing rounding functions for coordinates, distances and angles.
/// </summary>
public class Accy
{
    /// <summary>
    /// The epsilon used to compare metre distances in the software.
    /// </summary>
    public static readonly double accLenM = 0.0001d;

    /// <summary>
    /// The epsilon used to compare millimetre distances in the software.
    /// </summary>
    public static readonly double accLenMM = 0.1d;

    /// <summary>
    /// The epsilon used to compare metre dimensions of built-up sections in the software.
    /// </summary>
    public static readonly double accSecDimM = 0.0001d;

    /// <summary>
    /// The epsilon used to compare millimetre dimensions of built-up sections in the software.
    /// </summary>
    public static readonly double accSecDimMM = 0.1d;

    /// <summary>
    /// The epsilon used to compare radians of angles in the software.
    /// </summary>
    public static double radian = 0.00001d;

    /// <summary>
    /// Static function for rounding distances represented in meters.
    /// </summary>
    /// <param name="val">The value [m] to be rounded.</param>
    /// <returns>The rounded value.</returns>
    public static double roundLenM(double val)
    {
        // Four decimals matches the 0.0001 m tolerance of accLenM, so 1.23456 m becomes 1.2346 m.
        // Math.Round uses banker's rounding by default, so exact midpoints go to the even digit.
        return System.Math.Round(val, 4);
    }

    /// <summary>
    /// Static function for rounding distances represented in millimeters.
    /// </summary>
    /// <param name="val">The value [mm] to be rounded.</param>
    /// <returns>The rounded value.</returns>
    public static double roundLenMM(double val)
    {
        // One decimal matches the 0.1 mm tolerance of accLenMM, for example 12.34 mm becomes 12.3
        // mm.
        return System.Math.Round(val, 1);
    }

    /// <summary>
    /// Static function for rounding built-up section dimensions represented in metres.
    /// </summary>
    /// <param name="val">The value [m] to be rounded.</param>
    /// <returns>The rounded value.</returns>
    public static double roundSecDimM(double val)
    {
        // Kept at four decimals in step with accSecDimM; change both together.
        return System.Math.Round(val, 4);
    }

    /// <summary>
    /// Static function for rounding built-up section dimensions represented in millimetres.
    /// </summary>
    /// <param name="val">The value [mm] to be rounded.</param>
    /// <returns>The rounded value.</returns>
    public static double roundSecDimMM(double val)
    {
        return System.Math.Round(val, 1);
    }

    /// <summary>
    /// Static function for rounding angles.
    /// </summary>
    /// <param name="val">The value to be rounded.</param>
    /// <returns>The rounded value.</returns>
    public static double roundRadian(double val)
    {
        // Five decimals matches the radian epsilon of 0.00001, so 0.785398 rad becomes 0.7854 rad.
        return System.Math.Round(val, 5);
    }
}
