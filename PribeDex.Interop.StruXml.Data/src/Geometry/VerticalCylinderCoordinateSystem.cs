/*
 * Maps Line and Arc edges onto a vertical cylinder around Center, giving each end an angle about
 * the vertical axis, the system's Radius and a height. It can also map cylinder points back to 3D.
 * Convert uses PointsAngle for line ends, and for arcs it works from the edge's X axis and its
 * start and end angles. ConvertWithoutCylinderRadius does the reverse mapping. Edges of any other
 * type add nothing to the result.
 */
using System;
using System.Collections.Generic;

namespace PribeDex.Interop.StruXml.Data.Geometry
{
    public class VerticalCylinderCoordinateSystem
    {
        public Point_type_3d Center;
        public double Radius;

        public VerticalCylinderCoordinateSystem(Point_type_3d center, double radius)
        {
            this.Center = center;
            this.Radius = radius;
        }

        public double PointsAngle(Point_type_3d p)
        {

            // Only X and Y take part; the angle is measured against the global X heading in the
            // horizontal plane.
            double angle = Point_type_2d.VectorsAngle(p.To2DZ() - Center.To2DZ(), AxisHeading2D.X);
            // Points whose Y is below the center's Y are mirrored to 2π minus the angle, so
            // results cover the whole circle rather than one half.
            if (p.Y < Center.Y)
                angle = 2 * Math.PI - angle;
            return angle;
        }

        public List<VerticalCylinderLine> Convert(List<Edge_type> edges)
        {
            List<VerticalCylinderLine> res = new List<VerticalCylinderLine>();

            foreach (var e in edges)
            {
                if (e.Type == Edgetype.Line)
                {
                    var p0 = e.Point[0];
                    var p1 = e.Point[1];

                    // Each end keeps its own Z but takes the system's Radius, not its actual
                    // distance from Center.
                    VerticalCylinderPoint cp0 = new VerticalCylinderPoint(
                        PointsAngle(p0),
                        Radius,
                        p0.Z);

                    VerticalCylinderPoint cp1 = new VerticalCylinderPoint(
                        PointsAngle(p1),
                        Radius,
                        p1.Z);

                    // Lines pass invertable as true, so the constructor may swap their ends; arcs
                    // below pass false and keep start before end.
                    VerticalCylinderLine cl = new VerticalCylinderLine(
                        cp0,
                        cp1,
                        true);

                    res.Add(cl);
                }

                if (e.Type == Edgetype.Arc)
                {
                    var p0 = e.Point[0];

                    double arcXAxisAngle = Point_type_2d.VectorsAngle(e.X_axis.To2DZ(), AxisHeading2D.X);
                    // The angle of the arc's X axis is made negative when that axis points toward
                    // negative Y.
                    if (e.X_axis.Y < 0)
                        arcXAxisAngle *= -1;

                    // Start and end angles are offset by the X axis angle so they are measured
                    // from global X, then normalized by Calculation.AngleIn2Pi.
                    var arcst_an = e.Start_angle.Value + arcXAxisAngle;
                    var arcen_an = e.End_angle.Value + arcXAxisAngle;

                    Calculation.AngleIn2Pi(ref arcst_an);
                    Calculation.AngleIn2Pi(ref arcen_an);

                    VerticalCylinderPoint cp0 = new VerticalCylinderPoint(
                        arcst_an,
                        Radius,
                        p0.Z);

                    // Both arc ends use the first point's Z.
                    VerticalCylinderPoint cp1 = new VerticalCylinderPoint(
                        arcen_an,
                        Radius,
                        p0.Z);

                    VerticalCylinderLine cl = new VerticalCylinderLine(
                        cp0,
                        cp1,
                        false);

                    res.Add(cl);
                }
            }
            return res;
        }

        public Point_type_3d ConvertWithoutCylinderRadius(
            VerticalCylinderPoint cp)
        {
            //Point on cylinder surface
            Point_type_2d projpoint = new Point_type_2d(
                Math.Cos(cp.Angle) * cp.Radius,
                Math.Sin(cp.Angle) * cp.Radius);

            // Uses the point's own Radius rather than the system's. For example, Center (1,1,5),
            // angle 0, radius 2 and Z 3 give (3,1,3); Center's Z is ignored.
            Point_type_3d newpoint = new Point_type_3d(
                Center.X + projpoint.X,
                Center.Y + projpoint.Y,
                cp.Z);

            return newpoint;
        }
    }
}
