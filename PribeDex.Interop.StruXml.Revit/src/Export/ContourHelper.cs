/*
 * Groups Revit curves into contours and measures the area each one encloses. SortCurves walks a
 * flat curve list and splits it into chains in which each curve's end point meets the next curve's
 * start point. FindLargestCountour then computes each chain's area and moves the largest chain to
 * the front. Horizontal areas use a shoelace sum over X and Y. Vertical areas first rotate the X
 * and Y coordinates by an angle taken from the first curve with a non-zero plan length, then sum
 * using that rotated X against Z.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using PribeDex.LinearMath;

namespace PribeDex.Interop.StruXml.Revit.Export
{
    using Autodesk.Revit.DB;

    public class ContourHelper
    {
        /// <summary>
        /// Curves of this contour in insertion order; the area methods and SortCurves read it
        /// directly.
        /// </summary>
        private readonly List<Curve> collection;

        /// <summary>
        /// Holds the last result of CalculateHorizontalArea or CalculateVerticalArea and stays 0
        /// until one of them runs.
        /// </summary>
        private double area;

        public ContourHelper()
        {
            area = 0f;
            collection = new List<Curve>();
        }

        public ContourHelper(IEnumerable<Curve> curveArray)
        {
            area = 0f;
            // Copies the input into a new list, so later AddCurve calls leave the source sequence
            // untouched.
            collection = new List<Curve>(curveArray);
        }

        public List<Curve> Collection
        {
            get { return collection; }
        }

        public double Area
        {
            get { return area; }
        }

        /// <summary>
        /// Returns null for an index outside 0..Count-1 instead of throwing.
        /// </summary>
        public Curve this[int index]
        {
            get
            {
                if (index < 0)
                    return null;
                if (index > collection.Count - 1)
                    return null;
                return collection[index];
            }
        }

        /// <summary>
        /// Needs at least one contour, because it reads element 0 directly. Returns false, leaving
        /// the list unchanged, if any vertical area calculation throws. On success the same list
        /// instance is reordered with the largest contour first and the others keeping their
        /// relative order.
        /// </summary>
        public static bool FindLargestCountour(ref List<ContourHelper> contourArray, bool horizontal)
        {
            var largest = contourArray[0];
            if (horizontal)
                largest.CalculateHorizontalArea();
            else
                try
                {
                    largest.CalculateVerticalArea();
                }
                catch
                {
                    return false;
                }

            // The first contour is visited again here, so its area is recalculated before the
            // comparisons.
            foreach (var contour in contourArray)
            {
                if (horizontal)
                    contour.CalculateHorizontalArea();
                else
                    try
                    {
                        contour.CalculateVerticalArea();
                    }
                    catch
                    {
                        return false;
                    }

                // The comparison is strict, so on equal areas the earlier contour stays the
                // largest.
                if (largest.Area < contour.Area)
                    largest = contour;
            }

            // The list is rebuilt through Clear and AddRange rather than reassigned, so every
            // other holder of this list instance sees the new order.
            contourArray.Remove(largest);
            var newCont = new List<ContourHelper>();
            newCont.Add(largest);
            newCont.AddRange(contourArray);

            contourArray.Clear();
            contourArray.AddRange(newCont);
            newCont.Clear();

            return true;
        }

        /// <summary>
        /// Rotates (x, y) counter-clockwise about the origin in place. For example, (1, 0) rotated
        /// by π/2 becomes about (0, 1).
        /// </summary>
        public static void RotatePoint2D(ref double x, ref double y, double radianRotation)
        {
            // Both results are computed into temporaries first, because the new y still needs the
            // original x.
            var tempx = Math.Cos(radianRotation) * x - Math.Sin(radianRotation) * y;
            var tempy = Math.Sin(radianRotation) * x + Math.Cos(radianRotation) * y;
            x = tempx;
            y = tempy;
        }

        /// <summary>
        /// Splits the collection into connected chains, moves the largest chain to the front, and
        /// writes the curves back into the same list in that chain order. For example, with A→B
        /// joined and C apart, the chains are {A,B} and {C}. An empty collection yields no
        /// contours, and FindLargestCountour then fails on element 0.
        /// </summary>
        public static bool SortCurves(ref List<Curve> collection, bool horizontal)
        {
            var contourList = new List<ContourHelper>();

            while (0 < collection.Count)
            {
                // Number of curves at the head of the collection that the current chain consumed;
                // these are removed at the end of the pass.
                var divider = 0;
                var firstCurve = collection[0];
                var contour = new ContourHelper();
                contour.AddCurve(firstCurve);

                // A lone curve is a contour of its own; the inner loop does not run for it.
                if (collection.Count == 1)
                {
                    divider = 1;
                    contourList.Add(contour);
                }

                for (var j = 1; j < collection.Count; j++)
                {
                    var nextCurve = collection[j];

                    // Chains only by end point to start point, within Precision on every axis;
                    // reversed curves do not join.
                    if (Math.Abs(firstCurve.GetEndPoint(1).X - nextCurve.GetEndPoint(0).X) < Keywords.Precision
                        && Math.Abs(firstCurve.GetEndPoint(1).Y - nextCurve.GetEndPoint(0).Y) < Keywords.Precision
                        && Math.Abs(firstCurve.GetEndPoint(1).Z - nextCurve.GetEndPoint(0).Z) < Keywords.Precision)
                    {
                        contour.AddCurve(nextCurve);
                        firstCurve = nextCurve;

                        if (collection.Count == j + 1)
                        {
                            divider = j + 1;
                            contourList.Add(contour);
                        }
                    }
                    else
                    {
                        // The first gap ends the chain at j; setting j to Count stops the inner
                        // loop.
                        divider = j;
                        contourList.Add(contour);
                        j = collection.Count;
                    }
                }

                // Drops the consumed curves, so the next pass starts a new chain at the first
                // unjoined curve.
                collection.RemoveRange(0, divider);
            }

            if (!FindLargestCountour(ref contourList, horizontal))
            {
                return false;
            }

            // The collection is empty here, so this refills it in the new contour order.
            foreach (var contour in contourList)
            {
                collection.AddRange(contour.collection);
            }

            return true;
        }

        /// <summary>
        /// Splits the curves the same way but hands the contours back through contourList. The
        /// collection is left empty, because its curves are not written back.
        /// </summary>
        public static bool SortCurves(ref List<Curve> collection, bool horizontal, out List<ContourHelper> contourList)
        {
            contourList = new List<ContourHelper>();

            while (0 < collection.Count)
            {
                var divider = 0;
                var firstCurve = collection[0];
                var contour = new ContourHelper();
                contour.AddCurve(firstCurve);

                // A lone curve is a contour of its own; the inner loop does not run for it.
                if (collection.Count == 1)
                {
                    divider = 1;
                    contourList.Add(contour);
                }

                for (var j = 1; j < collection.Count; j++)
                {
                    var nextCurve = collection[j];

                    var x = Math.Abs(firstCurve.GetEndPoint(1).X - nextCurve.GetEndPoint(0).X);
                    var y = Math.Abs(firstCurve.GetEndPoint(1).Y - nextCurve.GetEndPoint(0).Y);
                    var z = Math.Abs(firstCurve.GetEndPoint(1).Z - nextCurve.GetEndPoint(0).Z);

                    if (x < Keywords.Precision
                        && y < Keywords.Precision
                        && z < Keywords.Precision)
                    {
                        contour.AddCurve(nextCurve);
                        firstCurve = nextCurve;

                        if (collection.Count == j + 1)
                        {
                            divider = j + 1;
                            contourList.Add(contour);
                        }
                    }
                    else
                    {
                        divider = j;
                        contourList.Add(contour);
                        j = collection.Count;
                    }
                }

                collection.RemoveRange(0, divider);
            }

            if (!FindLargestCountour(ref contourList, horizontal))
            {
                return false;
            }

            return true;
        }

        public void AddCurve(Curve c)
        {
            collection.Add(c);
        }

        /// <summary>
        /// Signed shoelace sum over the X and Y of each curve's end points; Z is ignored. For a
        /// unit square (0,0)→(1,0)→(1,1)→(0,1) made of lines, the terms are 0, 0.5, 0.5 and 0,
        /// which gives 1.
        /// </summary>
        public double CalculateHorizontalArea()
        {
            var arar = 0.0;

            foreach (var c in collection)
            {
                if (c is Line)
                {
                    arar += (c.GetEndPoint(0).X * c.GetEndPoint(1).Y - c.GetEndPoint(1).X * c.GetEndPoint(0).Y) / 2F;
                }
                else if (c is Arc)
                {
                    // The chord's shoelace term, plus the segment on the side the arc turns to.
                    arar += (c.GetEndPoint(0).X * c.GetEndPoint(1).Y - c.GetEndPoint(1).X * c.GetEndPoint(0).Y) / 2F
                        + Math.Sign((c as Arc).Normal.Z) * ArcArea(c as Arc);
                }
                else if (c is Ellipse && !c.IsBound)
                {
                    arar += EllipseArea(c as Ellipse);
                }
                else
                {
                    // Any other curve type, including bound ellipses, is tessellated and summed by
                    // CurveAreaH.
                    arar += CurveAreaH(c);
                }
            }

            // Taking the absolute value makes the result independent of the loop direction.
            area = Math.Abs(arar);
            return Area;
        }

        /// <summary>
        /// Throws when no curve has a plan length above Precision, for example when every curve is
        /// vertical. FindLargestCountour turns that exception into a false result.
        /// </summary>
        public double CalculateVerticalArea()
        {
            // Sentinel value; it is still 999 after the loop only when no curve qualified.
            var arbitraryAngle = 999.0;
            var arar = 0.0;

            // Find a line to set the reference front X and Y
            for (var i = 0; i < collection.Count; i++)
            {
                var curve = collection[i];
                var vectorA = new Vector3(curve.GetEndPoint(0).X, curve.GetEndPoint(0).Y, 0f);
                var vectorB = new Vector3(curve.GetEndPoint(1).X, curve.GetEndPoint(1).Y, 0f);
                var tempVector = vectorB - vectorA;

                if (tempVector.Length > Keywords.Precision)
                {
                    arbitraryAngle = Vector3.Angle(tempVector, Vector3.UnitX);
                    // Setting i to Count stops the search at the first qualifying curve.
                    i = collection.Count;
                }
            }

            if (Math.Abs(999.0 - arbitraryAngle) < Double.Epsilon)
            {
                throw new Exception("Couldn't find arbitrary angle!");
            }

            // Now we have found an angle on the wall to be vertical,
            // turn wall so that we can easely find the area by integration.
            foreach (var curve in collection)
            {
                if (curve is Line)
                {
                    var ax = curve.GetEndPoint(0).X;
                    var ay = curve.GetEndPoint(0).Y;
                    RotatePoint2D(ref ax, ref ay, arbitraryAngle);

                    var bx = curve.GetEndPoint(1).X;
                    var by = curve.GetEndPoint(1).Y;
                    RotatePoint2D(ref bx, ref by, arbitraryAngle);

                    // Only the rotated X is used, paired with Z, so the sum measures the area in
                    // the rotated X–Z plane.
                    arar += (ax * curve.GetEndPoint(1).Z - bx * curve.GetEndPoint(0).Z) / 2F;
                }
                else if (curve is Arc)
                {
                    // Arcs add their segment area without the sign term that the horizontal
                    // calculation applies.
                    arar += ArcArea(curve as Arc);
                }
                else if (curve is Ellipse && !curve.IsBound)
                {
                    arar += EllipseArea(curve as Ellipse);
                }
                else
                {
                    arar += CurveAreaV(curve, arbitraryAngle);
                }
            }

            area = Math.Abs(arar);
            return Area;
        }

        /// <summary>
        /// Area between the arc and its chord. With a radius of 2 and an end-point angle of π/2,
        /// the result is 4/2 × (π/2 − 1) ≈ 1.142. When the arc is longer than half the
        /// circumference, the complement πr² minus that segment is returned.
        /// </summary>
        private double ArcArea(Arc arc)
        {
            var rad = arc.Radius;
            var circ = 2 * Math.PI * rad;
            var midToB = arc.GetEndPoint(0) - arc.Center;
            var midToC = arc.GetEndPoint(1) - arc.Center;

            var c = midToB.AngleTo(midToC);

            double curveArea;

            // Close to π the segment formula is replaced by the exact half-disc area.
            if (Math.Abs(Math.PI - c) < 0.001)
            {
                curveArea = Math.PI * (rad * rad) / 2;
            }
            else
            {
                curveArea = (rad * rad) / 2 * (c - Math.Sin(c));
            }

            // The angle between the end points cannot exceed π, so arcs longer than half the
            // circle are caught by their length instead.
            if (arc.Length > circ / 2)
            {
                curveArea = (Math.PI * (rad * rad)) - curveArea;
            }

            return curveArea;
        }

        /// <summary>
        /// Shoelace terms over every fourth tessellation point, so the steps always reach the end
        /// point. With 7 points it pairs points 0–4 and then 4–6. With 2 points it pairs 0–1.
        /// </summary>
        private double CurveAreaH(Curve curve)
        {
            var arar = 0.0;
            var curvePoints = curve.Tessellate();

            // Every fourth tessellation point is used; the last step ends at the curve's end point
            // when the count is not 4k+1.
            for (var i = 4; i - 4 < curvePoints.Count - 1; i += 4)
            {
                var last = Math.Min(i, curvePoints.Count - 1);
                var a = new Point3D(curvePoints[i - 4].X, curvePoints[i - 4].Y, curvePoints[i - 4].Z);
                var b = new Point3D(curvePoints[last].X, curvePoints[last].Y, curvePoints[last].Z);
                arar += (a.X * b.Y - b.X * a.Y) / 2F;
            }

            return arar;
        }

        /// <summary>
        /// Same stepping as CurveAreaH, but X and Y are rotated by the given angle and the rotated
        /// X is paired with Z.
        /// </summary>
        private double CurveAreaV(Curve curve, double angle)
        {
            var arar = 0.0;
            var curvePoints = curve.Tessellate();

            for (var i = 4; i - 4 < curvePoints.Count - 1; i += 4)
            {
                var last = Math.Min(i, curvePoints.Count - 1);
                var ax = curvePoints[i - 4].X;
                var ay = curvePoints[i - 4].Y;
                RotatePoint2D(ref ax, ref ay, angle);

                var bx = curvePoints[last].X;
                var by = curvePoints[last].Y;
                RotatePoint2D(ref bx, ref by, angle);

                arar += (ax * curvePoints[last].Z - bx * curvePoints[i - 4].Z) / 2F;
            }

            return arar;
        }

        /// <summary>
        /// Full ellipse area, used only for unbound ellipses.
        /// </summary>
        private double EllipseArea(Ellipse ellipse)
        {
            return Math.PI * ellipse.RadiusX * ellipse.RadiusY;
        }

        #region Nested type: Keywords

        private static class Keywords
        {
            /// <summary>
            /// Tolerance on each coordinate for joining curves and for treating a plan vector as
            /// non-zero.
            /// </summary>
            public const double Precision = 0.000000001;
        }

        #endregion
    }
}
