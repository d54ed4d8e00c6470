/*
 * Checks, in the StruXml geometry types, the distance-tolerance comparisons, how a bounding box
 * grows and what it contains, and the orthonormal axis system built from two directions.
 */
using PribeDex.Interop.StruXml.Data;
using PribeDex.Interop.StruXml.Data.Geometry;
using Xunit;

namespace PribeDex.Tests
{
    public class DataGeometryTests
    {
        [Fact]
        public void Statics_compare_within_the_distance_accuracy_of_1e5()
        {
            // The tolerance is 1e-5: a gap of 0.000009 counts as equal and 0.000011 does not;
            // NullByDistance applies the same bound to the distance from zero.
            Assert.True(1.0.EqualByDistance(1.000009));
            Assert.False(1.0.EqualByDistance(1.000011));
            Assert.True((-0.000009).NullByDistance());
            Assert.False(0.000011.NullByDistance());

            // Points compare by their 3D gap, so two axes each within the tolerance can still differ.
            Assert.True(new Point_type_3d(0, 0, 0).EqualByDistance(new Point_type_3d(0.000009, 0, 0)));
            // The 3D gap is √(2·0.000008²) ≈ 0.0000113, which is above 1e-5.
            Assert.False(new Point_type_3d(0, 0, 0).EqualByDistance(new Point_type_3d(0.000008, 0.000008, 0)));

            // Less needs a margin beyond the tolerance: 0.000005 is too little, 0.00002 is enough.
            Assert.False(Statics.LessByDistance(1.0, 1.000005));
            Assert.True(Statics.LessByDistance(1.0, 1.00002));
            // LessEqual lets the first value exceed the second by up to the tolerance.
            Assert.True(Statics.LessEqualByDistance(1.000009, 1.0));
            Assert.False(Statics.LessEqualByDistance(1.00002, 1.0));
        }

        [Fact]
        public void BoundingCuboid_grows_to_hold_its_points_and_contains_its_border()
        {
            var box = new BoundingCuboid();
            box.Expand(new Point_type_3d(1, 2, 3));
            box.Expand(new Point_type_3d(-1, 5, 0));

            // Each axis takes the extremes of both points: x from −1 to 1, y from 2 to 5, z from 0
            // to 3; the centre is their midpoint.
            Assert.True(box.Min == new Point_type_3d(-1, 2, 0));
            Assert.True(box.Max == new Point_type_3d(1, 5, 3));
            Assert.True(box.Center == new Point_type_3d(0, 3.5, 1.5));

            Assert.True(box.Contains(new Point_type_3d(0, 3, 1)));
            // x = 1.000009 is only 0.000009 past Max, inside the tolerance, so the point counts as
            // contained.
            Assert.True(box.Contains(new Point_type_3d(1.000009, 5, 3)));
            Assert.False(box.Contains(new Point_type_3d(1.1, 3, 1)));
            Assert.True(box.Contains(new BoundingCuboid(new Point_type_3d(0, 3, 1), new Point_type_3d(1, 4, 2))));
            // This box reaches y = 6, beyond Max y = 5.
            Assert.False(box.Contains(new BoundingCuboid(new Point_type_3d(0, 3, 1), new Point_type_3d(1, 6, 2))));
        }

        [Fact]
        public void QuadraticMatrix3_system_by_xz_is_orthonormal_and_its_transpose_turns_back()
        {
            var m = QuadraticMatrix3.GetSystemByXZ(new Point_type_3d(2, 2, 0), new Point_type_3d(0, 0.3, 1));

            Assert.True(m.X.IsUnitVector() && m.Y.IsUnitVector() && m.Z.IsUnitVector());
            Assert.True((m.X * m.Y).NullByAngle() && (m.Y * m.Z).NullByAngle() && (m.X * m.Z).NullByAngle());
            // The test expects unit axes, a zero * for every pair, and X % Y equal to Z.
            Assert.True((m.X % m.Y).EqualByAngle(m.Z));

            // The x direction becomes the local X axis; local coordinates turn back to global ones.
            Assert.True(m * new Point_type_3d(2, 2, 0) == new Point_type_3d(System.Math.Sqrt(8), 0, 0));
            var p = new Point_type_3d(1.5, -2, 4);
            // For an orthonormal matrix the transpose is the inverse, so p comes back unchanged.
            Assert.True(m.Transpose() * (m * p) == p);
        }
    }
}
