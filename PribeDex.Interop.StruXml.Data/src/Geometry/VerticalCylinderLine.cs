/*
 * A line between two cylinder points. Its constructor fixes the order of the ends, and its
 * equality test ignores direction.
 */
using System;

namespace PribeDex.Interop.StruXml.Data.Geometry
{
    public class VerticalCylinderLine : IEquatable<VerticalCylinderLine>
    {
        public VerticalCylinderPoint A;
        public VerticalCylinderPoint B;

        public VerticalCylinderLine(VerticalCylinderPoint a, VerticalCylinderPoint b, bool invertable = false)
        {
            A = a;
            B = b;

            var clockwiseAngle = Calculation.ReverseClockwiseAngle(A.Angle, B.Angle);
            // Ends at the same angle form a vertical segment, and these are ordered so that A has
            // the lower Z; for example, A.Z 5 and B.Z 2 are swapped.
            if (StruXml.Data.Geometry.Statics.EqualByAngle(clockwiseAngle, 0))
            {
                if (A.Z > B.Z)
                    TemplateCompilation.Swap(ref A, ref B);
            }
            else if (clockwiseAngle > Math.PI)
            {
                // When the angle from A to B exceeds π, the ends are swapped only if the caller
                // allowed it.
                if (invertable)
                    TemplateCompilation.Swap(ref A, ref B);
            }
        }

        public bool IsVertical()
        {
            // Compares only the angles, not Z or Radius.
            return StruXml.Data.Geometry.Statics.EqualByAngle(A.Angle, B.Angle);
        }

        public bool HaveZeroLength()
        {
            return VerticalCylinderPoint.IsEqual(A, B);
        }

        public bool Equals(VerticalCylinderLine other)
        {
            return IsEqual(this, other);
        }

        public static bool IsEqual(VerticalCylinderLine a, VerticalCylinderLine b)
        {
            // Matches in either orientation, so A-B equals B-A.
            if (VerticalCylinderPoint.IsEqual(a.A, b.A) &&
                VerticalCylinderPoint.IsEqual(a.B, b.B))
                return true;

            if (VerticalCylinderPoint.IsEqual(a.A, b.B) &&
                VerticalCylinderPoint.IsEqual(a.B, b.A))
                return true;

            return false;
        }
    }
}
