/*
 * A point given by its angle about the vertical axis, its radius and its height, with
 * tolerance-based equality and ordering by height.
 */
using System;
using System.Collections.Generic;

namespace PribeDex.Interop.StruXml.Data.Geometry
{
    public class VerticalCylinderPoint : IEquatable<VerticalCylinderPoint>
    {
        public double Angle;        //angle in radians, 0..2*PI
        public double Radius;
        public double Z;            //Z

        public VerticalCylinderPoint(double angle, double radius, double z)
        {
            Angle = angle;
            Radius = radius;
            Z = z;
        }

        public bool Equals(VerticalCylinderPoint other)
        {
            return IsEqual(this, other);
        }

        public static bool IsEqual(VerticalCylinderPoint a, VerticalCylinderPoint b)
        {
            // Angles are compared through Calculation.AngleEqual, while Z and Radius use the
            // distance tolerance.
            return Calculation.AngleEqual(b.Angle, a.Angle) && Statics.EqualByDistance(b.Z, a.Z) && Statics.EqualByDistance(b.Radius, a.Radius);
        }

        public static bool LessByZ(VerticalCylinderPoint a, VerticalCylinderPoint b)
        {
            // Strict by more than DistanceAccuracy, so heights within the tolerance never count as
            // lower.
            return a.Z < b.Z - Statics.DistanceAccuracy;
        }

        /// <summary>
        /// Sorts in place by checking every pair i&lt;j and swapping when the later point is lower,
        /// which is O(n²). For example, Z values 3,1,2 become 1,3,2 and then 1,2,3. Empty and
        /// single-item lists are unchanged.
        /// </summary>
        public static void SortByZ(List<VerticalCylinderPoint> l)
        {
            for (int i = 0; i < l.Count; ++i)
            {
                for (int j = i + 1; j < l.Count; ++j)
                {
                    var p0 = l[i];
                    var p1 = l[j];

                    if (LessByZ(p1, p0))
                        TemplateCompilation.Swap(ref p0, ref p1);
                    l[i] = p0;
                    l[j] = p1;
                }
            }
        }
    }
}
