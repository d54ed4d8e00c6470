namespace PribeDex.Interop.StruXml.Data.Geometry
{
    /// <summary>
    /// A straight segment. Edge2D is its XY projection with the ends ordered by X, as the
    /// crossing test of Point_type_2d.IsInContour needs.
    /// </summary>
    public class LineAssist
    {
        public Pair<Point_type_3d, Point_type_3d> Edge3D;
        public Pair<Point_type_2d, Point_type_2d> Edge2D;

        public LineAssist(Point_type_3d first, Point_type_3d second)
        {
            Edge3D = new Pair<Point_type_3d, Point_type_3d>(first, second);
            var a = new Point_type_2d(first.X, first.Y);
            var b = new Point_type_2d(second.X, second.Y);
            Edge2D = a.X <= b.X ? new Pair<Point_type_2d, Point_type_2d>(a, b) : new Pair<Point_type_2d, Point_type_2d>(b, a);
        }
    }
}
