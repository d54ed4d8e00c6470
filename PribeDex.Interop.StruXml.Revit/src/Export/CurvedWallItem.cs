using PribeDex.Interop.StruXml.Data;
using PribeDex.Interop.StruXml.Data.Geometry;
using System;
using System.Collections.Generic;
using System.Linq;
using static PribeDex.Interop.StruXml.Data.Geometry.Calculation;
using static PribeDex.Interop.StruXml.Data.Geometry.Statics;

namespace PribeDex.Interop.StruXml.Revit.Export
{
    /// <summary>
    /// Projects the lines of a curved wall lying between two angles onto one plane and builds
    /// planar regions from them.
    /// </summary>
    class CurvedWallItem
    {
        List<VerticalCylinderLine> lines;

        VerticalCylinderCoordinateSystem cylinder;
        double start_angle, end_angle, angle_range_size, frontal_angles;
        Point_type_3d normal;

        List<VerticalCylinderLine> splittedLines;
        List<Edge_type> projectedLines;

        public CurvedWallItem(List<VerticalCylinderLine> lines, VerticalCylinderCoordinateSystem cylinder,
            double start_angle, double end_angle, double angle_range_size, bool normanOut)
        {
            this.lines = lines;
            this.cylinder = cylinder;
            this.start_angle = start_angle;
            this.end_angle = end_angle;
            this.angle_range_size = angle_range_size;
            // Base angle of the isosceles triangle whose apex angle is the angle range; for a
            // range of 60 degrees each base angle is 60 degrees.
            this.frontal_angles = (Math.PI - angle_range_size) / 2;

            // Normalvektor der Fläche ergibt sich aus dem Winkelmittelwert,
            // Radius und z-Koordinate des Mittelpunktes
            VerticalCylinderPoint normalpoint = new VerticalCylinderPoint(AngleAverage(start_angle, end_angle), cylinder.Radius, cylinder.Center.Z);
            // The normal points from the cylinder centre to the projected midpoint of the angle
            // range.
            this.normal = ((this.ProjectPoint(normalpoint)) - cylinder.Center).Normalized();

            if (!normanOut) normal.Invert();
        }

        public List<SimpleRegion> GetRegionsFromItemPlane()
        {
            // Rebuilds splittedLines and projectedLines on every call, so repeated calls do not
            // accumulate lines.
            this.GetProjectedLinesFromSplittedLines();

            List<SimpleRegion> regions = new List<SimpleRegion>();

            regions.AddRange(SimpleRegion.GetRegions(projectedLines, normal));

            return regions;
        }

        void GetSplittedLinesFromAllLines()
        {
            splittedLines = new List<VerticalCylinderLine>();

            // alle Linien durchgehen
            foreach (var line in lines)
            {
                // ist der Winkelbereich der Linie in der Ebene der Winkelbereich
                // Linie hinzufügen
                switch (IsLineInAngleDomain(line))
                {
                    // Both ends inside the range, so the line is kept unchanged.
                    case Containment.all:
                        splittedLines.Add(line);
                        break;
                    // Also reached when both ends lie outside but both boundary rays cross the
                    // line; LinesInnerPart then cuts at both rays.
                    case Containment.part:
                        // liegt der Winkelbereich der Linie teilweise im Winkelbereich der
                        // Fläche, dann wird der dort liegende Teil genommen und gesplittet
                        splittedLines.Add(LinesInnerPart(line));
                        break;
                }

            }

            // die Eckpunktslinien so anpassen, dass sie bei den
            // angle-Werten abschließen
            RecoverMargin(start_angle);
            RecoverMargin(end_angle);
        }

        void GetProjectedLinesFromSplittedLines()
        {
            GetSplittedLinesFromAllLines();

            projectedLines = new List<Edge_type>();

            foreach (VerticalCylinderLine splitLine in splittedLines)
            {
                projectedLines.Add(ProjectLine(splitLine));
            }
        }

        Containment IsLineInAngleDomain(VerticalCylinderLine line)
        {
            bool isA = IsAngleOnAngleRange(line.A.Angle, start_angle, end_angle);
            bool isB = IsAngleOnAngleRange(line.B.Angle, start_angle, end_angle);

            // beide am Rand -> enthalten
            if (isA && isB) return Containment.all;

            // einer am Rand anderer nicht, also halb drin -> Teilmenge
            if ((isA == true && isB == false) || (isA == false && isB == true)) return Containment.part;

            // nun schauen, ob der Startwinkel-Strahl oder der Endwinkel-Strahl durch die Zielfläche geht
            bool isAstart = IsAngleOnAngleRange(start_angle, line.A.Angle, line.B.Angle);
            // Tests the reverse question: whether the boundary rays fall inside the angle span of
            // the line.
            bool isAend = IsAngleOnAngleRange(end_angle, line.A.Angle, line.B.Angle);

            // beide Winkelstrahlen gehen durch, das enthalten in dem Sinne,
            // wir brauchen nur diesen Teil, Ausnahmebehandlung bei der Bearbeitung
            // muss erfolgen: wir brauchen nicht den winkelgetreuen Teil, sondern
            // müssen diesen neu finden (über die Strahlen UND die Grenzen z-Koordinaten)
            if (isAstart && isAend) return Containment.part;

            // Unbeachtlich für die Fläche, nehmen wir nicht auf
            return Containment.none;
        }


        /// <summary>
        /// Collects the endpoints lying on the given ray, sorts them by height and joins them in
        /// pairs into vertical edges.
        /// </summary>
        void RecoverMargin(double angle)
        {
            // alle Linien, deren Winkel übereinstimmen
            List<VerticalCylinderPoint> points = new List<VerticalCylinderPoint>();

            foreach (VerticalCylinderLine line in splittedLines)
            {
                List<VerticalCylinderPoint> hit = new List<VerticalCylinderPoint>();

                if (Statics.EqualByAngle(line.A.Angle, angle)) hit.Add(line.A);
                if (Statics.EqualByAngle(line.B.Angle, angle)) hit.Add(line.B);

                points.AddRange(hit);
            }
            VerticalCylinderPoint.SortByZ(points);


            // neue Linien aus dem Punkten zusammenbauen
            for (int i = 0; i < points.Count; i += 2)
            {
                // Requires an even number of points on the ray; an odd count makes points[i + 1]
                // go out of range.
                VerticalCylinderLine newLine = new VerticalCylinderLine(points[i], points[i + 1]);
                // Zero-length and already present edges are skipped to avoid degenerate or
                // duplicate edges.
                if (!newLine.HaveZeroLength() && !splittedLines.Contains(newLine))
                    splittedLines.Add(newLine);
            }


        }


        /// <summary>
        /// Cuts a partly contained line at the boundary rays it crosses; a line whose end already
        /// lies on a ray is not cut at that ray.
        /// </summary>
        VerticalCylinderLine LinesInnerPart(VerticalCylinderLine line)
        {
            bool isStart = IsAngleOnAngleRange(start_angle, line.A.Angle, line.B.Angle);
            bool isEnd = IsAngleOnAngleRange(end_angle, line.A.Angle, line.B.Angle);

            // Start im Strahl, also wird der Endpunkt zum Strahl gesucht
            if (isStart && !isEnd)
                // ist Linie gleichen Winkels wie der Strahl dann den Punkte belassen
                if (!Statics.EqualByAngle(start_angle, line.A.Angle))
                    return new VerticalCylinderLine(PointOnLine(line, start_angle), line.B);
                    

            // end im Strahl, also wird der Startpunkt zum Strahl gesucht
            if (!isStart)
                if (isEnd &&!Statics.EqualByAngle(end_angle, line.B.Angle))
                    return new VerticalCylinderLine(line.A, PointOnLine(line, end_angle));
                

            // die Punkte stehen beide nicht im Strahl, aber sind beide enthalten
            //    => beide Punkte suchen
            if (isStart && isEnd)
            {
                return new VerticalCylinderLine(PointOnLine(line, start_angle), PointOnLine(line, end_angle));
            }

            // Reached when none of the cutting cases apply.
            throw new Exception();
        }

        /// <summary>
        /// Interpolates radius and height linearly in angle; for a line from 0 to 90 degrees, angle
        /// 30 gives one third of the way along.
        /// </summary>
        static VerticalCylinderPoint PointOnLine(VerticalCylinderLine line, double angle)
        {
            double line_angle = ReverseClockwiseAngle(line.A.Angle, line.B.Angle);
            // A zero angular span of the line divides by zero here.
            double angle_part = ReverseClockwiseAngle(line.A.Angle, angle) / line_angle;

            double radius_diff = line.B.Radius - line.A.Radius;
            double z_diff = line.B.Z - line.A.Z;

            return new VerticalCylinderPoint(
                angle,
                line.A.Radius + (radius_diff * angle_part),
                line.A.Z + (z_diff * angle_part));
        }

        Edge_type ProjectLine(VerticalCylinderLine line)
        {
            return Edge_type.CreateLine(this.ProjectPoint(line.A), this.ProjectPoint(line.B));
        }

        Point_type_3d ProjectPoint(VerticalCylinderPoint point)
        {
            VerticalCylinderPoint newPoint;

            // ich brauche den Winkel von Startwinkel (100%) im Uhrzeigersinn zu dem Punkt
            double distance = ReverseClockwiseAngle(start_angle, point.Angle);

            // bin ich am Rand, einfach alles belassen
            if (Statics.EqualByAngle(distance, 0) || Statics.EqualByAngle(distance, angle_range_size))
            {
                // Points on a boundary ray already lie on the plane, so they keep their radius.
                newPoint = new VerticalCylinderPoint(point.Angle, point.Radius, point.Z);
            }
            else
            {
                // das Dreieck, dass von somit entsteht
                double alfa = frontal_angles;
                // By the law of sines in the triangle of centre, boundary point and projected
                // point, the new radius is R·sin(alfa)/sin(gamma); with a 90 degree range and a
                // point 45 degrees in, gamma is 90 degrees and the radius is R·sin(45°), about
                // 0.707 R.
                double gamma = Math.PI - distance - alfa;
                double ex_side = cylinder.Radius;

                // der neue Radius, also die Projektion auf die Ebene

                double new_radius = (Math.Sin(alfa) / (Math.Sin(gamma) / ex_side));
                newPoint = new VerticalCylinderPoint(point.Angle, new_radius, point.Z);
            }
            return cylinder.ConvertWithoutCylinderRadius(newPoint);
        }
    }

    /// <summary>How much of a line lies in an angle range.</summary>
    enum Containment { all, part, none }
}
