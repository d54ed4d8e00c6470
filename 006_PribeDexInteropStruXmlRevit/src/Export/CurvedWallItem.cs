/*
 * Cuts lines given in vertical-cylinder coordinates down to one angular sector of a curved wall
 * and flattens them onto the plane through the sector's chord, producing planar regions.
 * GetRegionsFromItemPlane runs the whole chain: each line is classified against the sector,
 * clipped to it, closed with vertical edges along both sector boundaries, projected point by
 * point, and grouped into regions using the plane normal. The intermediate lists are fields
 * rebuilt on every call, so the steps share state and must run in that order.
 */
namespace PribeDex.Interop.StruXml.Revit.Export
{
    using System;
    using System.Collections.Generic;
    using PribeDex.Interop.StruXml.Data;
    using PribeDex.Interop.StruXml.Data.Geometry;
    
    class CurvedWallItem
    {
        private List<VerticalCylinderLine> lines;
        private VerticalCylinderCoordinateSystem cylinder;
        private double start_angle;
        private double end_angle;
        private double angle_range_size;
        private double frontal_angles;
        private Point_type_3d normal;
        private List<VerticalCylinderLine> splittedLines;
        private List<Edge_type> projectedLines;



        /// <summary>
        /// Fixes the sector, precomputes the triangle angle used by ProjectPoint and derives the
        /// plane normal, flipped when normanOut is false.
        /// </summary>
        public CurvedWallItem(List<VerticalCylinderLine> lines, VerticalCylinderCoordinateSystem cylinder, double start_angle, double end_angle, double angle_range_size, bool normanOut)
        {
            this.lines = lines;
            this.cylinder = cylinder;
            this.start_angle = start_angle;
            this.end_angle = end_angle;
            this.angle_range_size = angle_range_size;
            // Base angle of the isosceles triangle formed by the axis and the two sector ends; a
            // range of PI/2 gives (PI − PI/2)/2 = PI/4.
            this.frontal_angles = (Math.PI - angle_range_size) / 2;

            // Mid-sector point at the centre's height; ProjectPoint gives it radius R·sin(gamma) =
            // R·cos(range/2), the distance from the axis to the chord, so the normal runs from the
            // centre through the chord's midpoint.
            VerticalCylinderPoint p1 = new VerticalCylinderPoint(Calculation.AngleAverage(start_angle, end_angle), cylinder.Radius, cylinder.Center.Z);
            normal = (ProjectPoint(p1) - cylinder.Center).Normalized();
            if(!normanOut)
            {
                normal.Invert();
            }
        }
        
        public List<SimpleRegion> GetRegionsFromItemPlane()
        {
            GetProjectedLinesFromSplittedLines();

            List<SimpleRegion> result = new List<SimpleRegion>();
            result.AddRange(SimpleRegion.GetRegions(projectedLines, normal));
            return result;
        }

        private void GetSplittedLinesFromAllLines()
        {
            splittedLines = new List<VerticalCylinderLine>();
            foreach (var l in lines)
            {
                // Lines classed Nothing are dropped, Whole lines are kept as they are, and Partly
                // lines are clipped to the sector.
                switch (IsLineInAngleDomain(l))
                {
                    case Containment.Whole:
                        splittedLines.Add(l);
                        break;
                    case Containment.Partly:
                        splittedLines.Add(LinesInnerPart(l));
                        break;
                }

            }
            // Clipping leaves loose ends lying on the two boundary angles; RecoverMargin links
            // them with vertical edges so that the regions can close.
            RecoverMargin(start_angle);
            RecoverMargin(end_angle);
        }

        private void GetProjectedLinesFromSplittedLines()
        {
            GetSplittedLinesFromAllLines();
            projectedLines = new List<Edge_type>();
            foreach (var l in splittedLines)
            {
                projectedLines.Add(ProjectLine(l));
            }
        }
                
        
        /// <summary>
        /// Whole when both ends lie in the sector, Partly when exactly one does or when the line's
        /// own angle span covers both boundaries and so crosses the whole sector, Nothing
        /// otherwise.
        /// </summary>
        private Containment IsLineInAngleDomain(VerticalCylinderLine line)
        {
          
            bool tA = Calculation.IsAngleOnAngleRange(line.A.Angle, start_angle, end_angle);
            bool tB = Calculation.IsAngleOnAngleRange(line.B.Angle, start_angle, end_angle);
            if(tA)
            {
                if(tB)
                {
                    return Containment.Whole;
                }
            }
            if(tA != tB)
            {
                return Containment.Partly;
            }

            bool tC = Calculation.IsAngleOnAngleRange(start_angle, line.A.Angle, line.B.Angle);
            bool tD = Calculation.IsAngleOnAngleRange(end_angle, line.A.Angle, line.B.Angle);
            if (tC)
            {
                if (tD)
                {
                    return Containment.Partly;
                }
            }
            return Containment.Nothing;
        }



        /// <summary>
        /// Collects the line ends lying on the given boundary angle, sorts them by height and pairs
        /// them in sequence into vertical edges, skipping zero-length and already present edges.
        /// The pairing expects an even number of points: heights 0, 1, 3, 4 give the edges 0–1 and
        /// 3–4.
        /// </summary>
        private void RecoverMargin(double angle)
        {
            List<VerticalCylinderPoint> marginPoints = new List<VerticalCylinderPoint>();
            foreach (var l in splittedLines)
            {
                List<VerticalCylinderPoint> newMarginPoints = new List<VerticalCylinderPoint>();
                if (Statics.AngleAccuracyEqual(l.A.Angle, angle))
                {
                    newMarginPoints.Add(l.A);
                }
                if (Statics.AngleAccuracyEqual(l.B.Angle, angle))
                {
                    newMarginPoints.Add(l.B);
                }

                marginPoints.AddRange(newMarginPoints);
            }
            VerticalCylinderPoint.SortByZ(marginPoints);
            for (int i = 0; i < marginPoints.Count; i += 2)
            {
                var l = new VerticalCylinderLine(marginPoints[i], marginPoints[i + 1]);
                if (!l.HaveZeroLength() && !splittedLines.Contains(l))
                {
                    splittedLines.Add(l);
                }
            }
        }

        /// <summary>
        /// Replaces the end or ends outside the sector with the point where the line crosses a
        /// boundary; combinations matching none of the three cases reach the exception.
        /// </summary>
        private VerticalCylinderLine LinesInnerPart(VerticalCylinderLine line)
        {
            bool tA = Calculation.IsAngleOnAngleRange(start_angle, line.A.Angle, line.B.Angle);
            bool tB = Calculation.IsAngleOnAngleRange(end_angle, line.A.Angle, line.B.Angle);
            if (tA && !tB && !Statics.AngleAccuracyEqual(start_angle, line.A.Angle))
            {
                return new VerticalCylinderLine(PointOnLine(line, start_angle), line.B);
            }
            if (!tA && tB && !Statics.AngleAccuracyEqual(end_angle, line.B.Angle))
            {
                return new VerticalCylinderLine(line.A, PointOnLine(line, end_angle));
            }
            if (tA && tB)
            {
                return new VerticalCylinderLine(PointOnLine(line, start_angle), PointOnLine(line,end_angle));
            }
            throw new Exception();
        }

        /// <summary>
        /// Interpolates radius and height by the share of the A-to-B sweep (ReverseClockwiseAngle)
        /// that lies before the given angle. With A at 0, B at PI/2 and angle PI/4, len is 0.5, so
        /// the result sits midway in radius and Z.
        /// </summary>
        private static VerticalCylinderPoint PointOnLine(VerticalCylinderLine line, double angle)
        {
            double at = Calculation.ReverseClockwiseAngle(line.A.Angle, line.B.Angle);
            double an = Calculation.ReverseClockwiseAngle(line.A.Angle, angle);
            double len = an / at;
            double dr = line.B.Radius - line.A.Radius;
            double dz = line.B.Z - line.A.Z;
            VerticalCylinderPoint result = new VerticalCylinderPoint(angle, line.A.Radius + dr * len, line.A.Z + dz * len);
            return result;
        }

        private Edge_type ProjectLine(VerticalCylinderLine line)
        {
            var result = Edge_type.CreateLine(ProjectPoint(line.A), ProjectPoint(line.B));
            return result;
        }

        /// <summary>
        /// Points strictly inside the sector lose their own radius and move along their angle ray
        /// onto the chord, using the law of sines with gamma at the boundary end and beta = PI −
        /// pAngle − gamma: b = R·sin(gamma)/sin(beta). With range PI/2 and pAngle PI/4 this gives
        /// gamma PI/4, beta PI/2 and b ≈ 0.707R. Points on either boundary keep their own radius.
        /// </summary>
        private Point_type_3d ProjectPoint(VerticalCylinderPoint point)
        {
            VerticalCylinderPoint equal;
            double pAngle = Calculation.ReverseClockwiseAngle(start_angle, point.Angle);
            if(!Statics.AngleAccuracyEqual(pAngle, 0) && !Statics.AngleAccuracyEqual(pAngle, angle_range_size))
            {
                double gamma = frontal_angles;
                double beta = Math.PI - pAngle - gamma;
                double a = cylinder.Radius;
                double b = (Math.Sin(gamma) / (Math.Sin(beta) / a));
                equal = new VerticalCylinderPoint(point.Angle, b, point.Z);
            }
            else
            {
                equal = new VerticalCylinderPoint(point.Angle, point.Radius, point.Z);
            }
            return cylinder.ConvertWithoutCylinderRadius(equal);
        }
    }
}
