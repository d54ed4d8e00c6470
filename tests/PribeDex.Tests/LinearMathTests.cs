using PribeDex.LinearMath;
using Xunit;

namespace PribeDex.Tests
{
	public class LinearMathTests
	{
		[Fact]
		public void ProjectDropsThePointOntoTheUnboundedLine()
		{
			var onLine = MathUtility.Project(new Vector2(2, 3), new Vector2(0, 0), new Vector2(4, 0));
			Assert.Equal(2, onLine.X, 9);
			Assert.Equal(0, onLine.Y, 9);

			// Past the segment's end and on a slanted line: the line is not clamped.
			var past = MathUtility.Project(new Point2D(4, 0), new Point2D(0, 0), new Point2D(1, 1));
			Assert.Equal(2, past.X, 9);
			Assert.Equal(2, past.Y, 9);
		}

		[Fact]
		public void ExtentsSortCornersAndJoinBoxes()
		{
			var box = new Extents2(new Point2D(3, 5), new Point2D(2, 2));
			Assert.Equal(1, box.AbsX);
			Assert.Equal(3, box.AbsY);

			var joined = new Extents2(new Extents2(new Vector2(0, 0), new Vector2(1, 1)), box);
			Assert.Equal(0, joined.MinX);
			Assert.Equal(5, joined.MaxY);
			Assert.Equal(15, joined.Area);
		}

		[Fact]
		public void AngleIsTheSignedTurnAboutZ()
		{
			// ContourHelper lays a wall's first plan edge on X by this turn: clockwise for an edge along (3, 4).
			Assert.Equal(-System.Math.Atan2(4, 3), Vector3.Angle(new Vector3(3, 4, 0), Vector3.UnitX), 9);
		}
	}
}
