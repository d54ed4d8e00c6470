/*
 * Groups Revit curves into connected contours and measures the area each one encloses, so that the
 * largest contour can be put first. SortCurves walks the list from the front. It chains each curve
 * whose start point lies within 1E-09 of the previous curve's end point, and it begins a new
 * contour at the first break. FindLargestCountour then computes each contour's area and moves the
 * largest contour to index 0. The area is taken either in plan (X–Y) or in the vertical plane of
 * the contour's first curve that has horizontal extent. Each helper caches its area in a field,
 * and Area holds a meaningful value only after one of the Calculate methods has run.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using PribeDex.LinearMath;

namespace PribeDex.Interop.StruXml.Revit.Export;

/// <summary>
/// Holds one contour: an ordered list of curves plus the last area computed for them.
/// </summary>
public class ContourHelper
{
    private readonly List<Curve> collection;
    /// <summary>
    /// Stays 0 until CalculateHorizontalArea or CalculateVerticalArea stores the absolute value of
    /// its signed sum.
    /// </summary>
    private double area;

    public ContourHelper()
    {
        this.area = 0.0;
        this.collection = new List<Curve>();
    }

    public ContourHelper( IEnumerable<Curve> curveArray )
    {
        this.area = 0.0;
        // Copies the input into a new list, so later changes to the source sequence do not affect
        // this contour.
        this.collection = new List<Curve>( curveArray );
    }

    public double Area => this.area;

    public List<Curve> Collection => this.collection;

    /// <summary>
    /// Out-of-range indexes return null instead of throwing; for example, index 3 on a three-curve
    /// contour gives null.
    /// </summary>
    public Curve this[int index]
    {
        get
        {
            if ( index < 0 )
            {
                return null;
            }
            if ( index > ( this.collection.Count - 1 ) )
            {
                return null;
            }
            return this.collection[index];
        }
    }

    /// <summary>
    /// Computes every contour's area and reorders the list so the largest is first, keeping the
    /// others in their original relative order. Element 0 is read before the loop, so the list must
    /// be non-empty. When the vertical area throws, the exception is caught and false is returned
    /// before any reordering takes place.
    /// </summary>
    public static bool FindLargestCountour( ref List<ContourHelper> contourArray, bool horizontal )
    {
        var contour = contourArray[0];
        if ( horizontal )
        {
            contour.CalculateHorizontalArea();
        }
        else
        {
            try
            {
                contour.CalculateVerticalArea();
            }
            catch
            {
                return false;
            }
        }
        // The first contour is measured again inside this loop. Because the comparison is strict,
        // the earlier contour stays chosen when two areas are equal.
        foreach ( var next in contourArray )
        {
            if ( horizontal )
            {
                next.CalculateHorizontalArea();
            }
            else
            {
                try
                {
                    next.CalculateVerticalArea();
                }
                catch
                {
                    return false;
                }
            }
            if ( contour.Area < next.Area )
            {
                contour = next;
            }
        }

        // Removes the chosen instance and rebuilds the list with it at the front; for example,
        // areas [2, 9, 5] become [9, 2, 5].
        contourArray.Remove( contour );
        var helperList = new List<ContourHelper>();
        helperList.Add( contour );
        helperList.AddRange( contourArray );
        contourArray.Clear();
        contourArray.AddRange( helperList );
        helperList.Clear();
        return true;
    }

    /// <summary>
    /// Counter-clockwise 2D rotation about the origin by radianRotation; for example, (1, 0)
    /// rotated by π/2 becomes about (0, 1).
    /// </summary>
    public static void RotatePoint2D( ref double x, ref double y, double radianRotation )
    {
        var num = ( Math.Cos( radianRotation ) * x ) - ( Math.Sin( radianRotation ) * y );
        var num2 = ( Math.Sin( radianRotation ) * x ) + ( Math.Cos( radianRotation ) * y );
        x = num;
        y = num2;
    }

    /// <summary>
    /// Rebuilds the curve list in place, contour by contour, with the largest contour's curves
    /// first. If ordering fails, the method returns false with the list left empty, because every
    /// curve has already been moved into the contours.
    /// </summary>
    public static bool SortCurves( ref List<Curve> collection, bool horizontal )
    {
        var contourList = new List<ContourHelper>();
        while ( 0 < collection.Count )
        {
            var num = 0;
            var c = collection[0];
            var helper = new ContourHelper();
            helper.AddCurve( c );
            // A lone curve is a contour of its own; the for loop does not run for it.
            if ( collection.Count == 1 )
            {
                num = 1;
                contourList.Add( helper );
            }
            // Chains forward only. A curve joins when its start point matches the current end
            // point in X, Y and Z within 1E-09; curves are never reversed or searched for out of
            // order.
            for ( var j = 1; j < collection.Count; j++ )
            {
                var curve2 = collection[j];
                if ( ( ( Math.Abs( ( c.GetEndPoint( 1 ).X - curve2.GetEndPoint( 0 ).X ) ) < 1E-09 ) && ( Math.Abs( ( c.GetEndPoint( 1 ).Y - curve2.GetEndPoint( 0 ).Y ) ) < 1E-09 ) ) && ( Math.Abs( ( c.GetEndPoint( 1 ).Z - curve2.GetEndPoint( 0 ).Z ) ) < 1E-09 ) )
                {
                    helper.AddCurve( curve2 );
                    c = curve2;
                    // Reaching the last curve closes the contour and consumes all j + 1 curves.
                    if ( collection.Count == j + 1 )
                    {
                        num = j + 1;
                        contourList.Add( helper );
                    }
                    continue;
                }
                // At the first break, the j curves before it form the contour, and setting j to
                // Count ends the loop. For example, curves A→B→C followed by a D that does not
                // touch C gives num = 3, and D starts the next contour.
                num = j;
                contourList.Add( helper );
                j = collection.Count;
            }
            // Drops the consumed curves from the front.
            collection.RemoveRange( 0, num );
        }
        if ( !FindLargestCountour( ref contourList, horizontal ) )
        {
            return false;
        }

        foreach ( var helper2 in contourList )
        {
            collection.AddRange( (IEnumerable<Curve>)helper2.collection );
        }
        return true;
    }

    /// <summary>
    /// Groups the curves in the same way as the other overload, but hands back the contours
    /// themselves and leaves the curve list empty.
    /// </summary>
    public static bool SortCurves( ref List<Curve> collection, bool horizontal, out List<ContourHelper> contourList )
    {
        contourList = new List<ContourHelper>();
        while ( 0 < collection.Count )
        {
            var num = 0;
            var c = collection[0];
            var helper = new ContourHelper();
            helper.AddCurve( c );
            // A lone curve is a contour of its own; the for loop does not run for it.
            if ( collection.Count == 1 )
            {
                num = 1;
                contourList.Add( helper );
            }
            for ( var j = 1; j < collection.Count; j++ )
            {
                var curve2 = collection[j];
                var num3 = Math.Abs( ( c.GetEndPoint( 1 ).X - curve2.GetEndPoint( 0 ).X ) );
                var num4 = Math.Abs( ( c.GetEndPoint( 1 ).Y - curve2.GetEndPoint( 0 ).Y ) );
                var num5 = Math.Abs( ( c.GetEndPoint( 1 ).Z - curve2.GetEndPoint( 0 ).Z ) );
                if ( ( ( num3 < 1E-09 ) && ( num4 < 1E-09 ) ) && ( num5 < 1E-09 ) )
                {
                    helper.AddCurve( curve2 );
                    c = curve2;
                    if ( collection.Count == j + 1 )
                    {
                        num = j + 1;
                        contourList.Add( helper );
                    }
                    continue;
                }
                num = j;
                contourList.Add( helper );
                j = collection.Count;
            }
            collection.RemoveRange( 0, num );
        }
        // On success, the out list is ordered with the largest contour first.
        return FindLargestCountour( ref contourList, horizontal );
    }

    public void AddCurve( Curve c )
    {
        this.collection.Add( c );
    }

    /// <summary>
    /// Shoelace sum in the XY plane. Each line adds (x0·y1 − x1·y0)/2, so a closed, consistently
    /// ordered loop gives its signed area, and the absolute value is stored.
    /// </summary>
    public double CalculateHorizontalArea()
    {
        var num = 0.0;
        foreach ( var curve in this.collection )
        {
            if ( curve is Line )
            {
                num += ( ( ( curve.GetEndPoint( 0 ).X * curve.GetEndPoint( 1 ).Y ) - ( curve.GetEndPoint( 1 ).X * curve.GetEndPoint( 0 ).Y ) ) ) / 2.0;
                continue;
            }
            if ( curve is Arc )
            {
                // The chord's shoelace term, plus the segment on the side the arc turns to.
                num += ( ( ( curve.GetEndPoint( 0 ).X * curve.GetEndPoint( 1 ).Y ) - ( curve.GetEndPoint( 1 ).X * curve.GetEndPoint( 0 ).Y ) ) ) / 2.0
                    + ( Math.Sign( ( curve as Arc ).Normal.Z ) * this.ArcArea( curve as Arc ) );
                continue;
            }
            // A whole ellipse is a closed contour by itself, so its full area is added directly.
            if ( curve is Ellipse && !curve.IsBound )
            {
                num += this.EllipseArea( curve as Ellipse );
                continue;
            }
            // Any other curve type, including a bound part of an ellipse, is approximated by
            // tessellation.
            num += this.CurveAreaH( curve );
        }
        this.area = Math.Abs( num );
        return this.Area;
    }

    /// <summary>
    /// Measures a contour in a vertical plane. The horizontal direction of the first curve with XY
    /// extent above 1E-09 serves as one local axis and Z as the other.
    /// </summary>
    public double CalculateVerticalArea()
    {
        // 999 serves as the marker that no direction has been found yet; the loop overwrites it at
        // the first curve with horizontal extent.
        var angle = 999.0;
        for ( var j = 0; j < this.collection.Count; j++ )
        {
            var curve = this.collection[j];
            var vector = new Vector3( curve.GetEndPoint( 0 ).X, curve.GetEndPoint( 0 ).Y, 0.0 );
            var vector2 = new Vector3( curve.GetEndPoint( 1 ).X, curve.GetEndPoint( 1 ).Y, 0.0 );
            var vector3 = vector2 - vector;
            if ( 1E-09 < vector3.Length )
            {
                angle = Vector3.Angle( vector3, Vector3.UnitX );
                // Setting j to Count stops the search at the first usable curve.
                j = this.collection.Count;
            }
        }
        // When no curve has horizontal extent, the method throws; FindLargestCountour catches this
        // and returns false.
        if ( Math.Abs( ( 999.0 - angle ) ) < double.Epsilon )
        {
            throw new Exception( "Couldn't find arbitrary angle!" );
        }
        var num5 = 0.0;
        foreach ( var curve in this.collection )
        {
            if ( curve is Line )
            {
                double num7 = curve.GetEndPoint( 0 ).X;
                double num8 = curve.GetEndPoint( 0 ).Y;
                // Only the rotated X is used as the in-plane coordinate, and it is paired with Z
                // in the shoelace term (x0·z1 − x1·z0)/2.
                RotatePoint2D( ref num7, ref num8, angle );
                double num9 = curve.GetEndPoint( 1 ).X;
                double num10 = curve.GetEndPoint( 1 ).Y;
                RotatePoint2D( ref num9, ref num10, angle );
                num5 += ( ( ( num7 * curve.GetEndPoint( 1 ).Z ) - ( num9 * curve.GetEndPoint( 0 ).Z ) ) ) / 2.0;
                continue;
            }
            if ( curve is Arc )
            {
                // Arcs add only the unsigned segment area, without the chord term used in the
                // horizontal case.
                num5 += this.ArcArea( curve as Arc );
                continue;
            }
            if ( curve is Ellipse && !curve.IsBound )
            {
                num5 += this.EllipseArea( curve as Ellipse );
                continue;
            }
            // Other curves use the tessellated sum, rotated by the same angle.
            num5 += this.CurveAreaV( curve, angle );
        }
        this.area = Math.Abs( num5 );
        return this.Area;
    }

    /// <summary>
    /// Uses the angle θ between the radii to the two endpoints, in the range 0 to π. It returns
    /// r²/2 · (θ - sinθ), or πr²/2 when θ is within 0.001 of π. For arcs longer than half the
    /// circumference, the result is subtracted from the full circle area. The value is always
    /// non-negative; the horizontal sum signs it by the arc's direction.
    /// </summary>
    private double ArcArea( Arc arc )
    {
        var radius = arc.Radius;
        var num2 = ( 2.0 * Math.PI ) * radius;
        var vector = arc.GetEndPoint( 0 ) - arc.Center;
        var rhs = arc.GetEndPoint( 1 ) - arc.Center;
        // AngleTo gives an angle that has no orientation, so the arc length below decides whether
        // the arc is the major side.
        var num3 = vector.AngleTo( rhs );
        double num4;
        if ( Math.Abs( ( Math.PI - num3 ) ) < 0.001 )
        {
            num4 = ( ( Math.PI * radius ) * radius ) / 2.0;
        }
        else
        {
            num4 = ( ( radius * radius ) / 2.0 ) * ( num3 - Math.Sin( num3 ) );
        }
        // For example, a 270° arc of radius 1 measures θ = π/2, which gives (π/2 − 1)/2 ≈ 0.285.
        // Its length exceeds π, so the result becomes π − 0.285 ≈ 2.856.
        if ( arc.Length > ( num2 / 2.0 ) )
        {
            num4 = ( ( Math.PI * radius ) * radius ) - num4;
        }
        return num4;
    }

    /// <summary>
    /// Shoelace over every 4th tessellation point. When the count minus one is not a multiple
    /// of 4, the last step ends at the final point.
    /// </summary>
    private double CurveAreaH( Curve curve )
    {
        var num = 0.0;
        var list = curve.Tessellate();
        // For example, 10 points (indexes 0–9) give the chords 0→4, 4→8 and 8→9.
        for ( var i = 4; i - 4 < list.Count - 1; i += 4 )
        {
            var last = Math.Min( i, list.Count - 1 );
            var point = new Point3D( list[i - 4].X, list[i - 4].Y, list[i - 4].Z );
            var point2 = new Point3D( list[last].X, list[last].Y, list[last].Z );
            num += ( ( ( point.X * point2.Y ) - ( point2.X * point.Y ) ) ) / 2.0;
        }
        return num;
    }

    private double CurveAreaV( Curve curve, double angle )
    {
        var num = 0.0;
        var list = curve.Tessellate();
        for ( var i = 4; i - 4 < list.Count - 1; i += 4 )
        {
            var last = Math.Min( i, list.Count - 1 );
            double x = list[i - 4].X;
            double y = list[i - 4].Y;
            RotatePoint2D( ref x, ref y, angle );
            double num4 = list[last].X;
            double num5 = list[last].Y;
            RotatePoint2D( ref num4, ref num5, angle );
            // The rotated X values are paired with the unrotated Z values of the same points.
            num += ( ( ( x * list[last].Z ) - ( num4 * list[i - 4].Z ) ) ) / 2.0;
        }
        return num;
    }

    /// <summary>
    /// Full ellipse area πab, for an unbound (whole) ellipse; a bound part goes through the
    /// tessellation sum.
    /// </summary>
    private double EllipseArea( Ellipse ellipse )
    {
        return ( ( Math.PI * ellipse.RadiusX ) * ellipse.RadiusY );
    }

    private static class Keywords
    {
        public const double Precision = 1E-09;
    }
}
