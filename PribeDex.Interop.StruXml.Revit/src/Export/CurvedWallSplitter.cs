/*
 * Splits a curved wall into angular slices around a vertical cylinder and returns the planar
 * regions each slice produces. Splitter copies the contour edges into three groups, takes the
 * centre and radius from the first horizontal arc, and finds the angle range the wall covers
 * around that centre. It then cuts that range into equal items and joins the regions each item
 * returns. The steps share state through the fields, so each step needs the ones before it to have
 * run, in the order Splitter calls them.
 */
using Autodesk.Revit.DB;
using PribeDex.Interop.StruXml.Data;
using PribeDex.Interop.StruXml.Data.Geometry;
using System.Collections.Generic;

namespace PribeDex.Interop.StruXml.Revit.Export
{
    class CurvedWallSplitter
    {
        /// <summary>
        /// Edges from every contour are read, while IsCurvedWall looks only at the first contour.
        /// </summary>
        private List<PribeDex.Interop.StruXml.Data.Contour_type> contours;
        private AnalyticalElement <Autodesk.Revit.DB.WallType> analyticalElement;
        /// <summary>
        /// These three edge lists are filled by SelectEdgesByTypeAndAlign with copies, so the
        /// caller's contours are not changed.
        /// </summary>
        List<PribeDex.Interop.StruXml.Data.Edge_type> straightLines = null;
        List<PribeDex.Interop.StruXml.Data.Edge_type> horizontalCurves = null;
        List<PribeDex.Interop.StruXml.Data.Edge_type> otherCurves = null;
        PribeDex.Interop.StruXml.Data.Point_type_3d center;
        double radius;
        double start_angle;
        double end_angle;
        /// <summary>
        /// This is set only in the constructor, so every item receives false.
        /// </summary>
        bool normalOut;
        private List<CurvedWallItem> wallItems;
        private int itemNumber;
        private double itemRangeSize;

        public CurvedWallSplitter(List<PribeDex.Interop.StruXml.Data.Contour_type> wallContours, AnalyticalElement<WallType> wallAnalyticalElement)
        {
            this.contours = wallContours;
            this.analyticalElement = wallAnalyticalElement;
            this.normalOut = false;
        }

        /// <summary>
        /// The result holds the regions of each item in turn, starting at start_angle and going
        /// round by itemRangeSize.
        /// </summary>
        public List<PribeDex.Interop.StruXml.Data.Geometry.SimpleRegion> Splitter()
        {
            this.straightLines = new List<PribeDex.Interop.StruXml.Data.Edge_type>();
            this.horizontalCurves = new List<PribeDex.Interop.StruXml.Data.Edge_type>();
            this.otherCurves = new List<PribeDex.Interop.StruXml.Data.Edge_type>();
            this.SelectEdgesByTypeAndAlign();
            this.SetCenterAndRadius();
            this.SetAngleRange();
            this.SetItems();
            List<PribeDex.Interop.StruXml.Data.Geometry.SimpleRegion> regions = new List<PribeDex.Interop.StruXml.Data.Geometry.SimpleRegion>();
            foreach (CurvedWallItem wallItem in this.wallItems)
                regions.AddRange((IEnumerable<PribeDex.Interop.StruXml.Data.Geometry.SimpleRegion>)wallItem.GetRegionsFromItemPlane());
            return regions;
        }

        private void SetCenterAndRadius()
        {
            // At least one arc with a vertical normal is needed here; with none, indexing the
            // empty list throws. Point[0] of the first such arc is used as the cylinder centre.
            this.center = this.horizontalCurves[0].Point[0];
            this.radius = this.horizontalCurves[0].Radius.Value;
        }

        private void SetAngleRange()
        {
            // The host must be a Wall whose Location is a LocationCurve, or the cast yields null
            // before the curve is read.
            PribeDex.Interop.StruXml.Data.Edge_type edgeType = RevitExtensions.ToEdge(((this.analyticalElement.Host as Wall).Location as LocationCurve).Curve)[0];
            // Normals are made to point up so start and end angles run counter-clockwise seen from
            // above, matching the horizontal arcs collected below; as for them, this is done
            // before the angles are turned by the base angle.
            if (edgeType.Normal.Z < 0.0)
                edgeType.InvertNormal();

            // The arc's local X axis gives its turn from global X, and a negative Y makes that
            // turn negative. Adding it to the local angles gives angles measured from global X.
            double baseAngle = Point_type_2d.VectorsAngle(edgeType.X_axis.To2DZ(), AxisHeading2D.X);
            if (edgeType.X_axis.Y < 0.0)
                baseAngle *= -1.0;

            // These locals hide the fields of the same name; the fields are set only at the end of
            // the method.
            double start_angle = edgeType.Start_angle.Value + baseAngle;
            double end_angle = edgeType.End_angle.Value + baseAngle;
            Calculation.AngleIn2Pi(ref start_angle);
            Calculation.AngleIn2Pi(ref end_angle);

            edgeType.Start_angle = start_angle;
            edgeType.End_angle = end_angle;
            List<Pair<double, double>> pairList = new List<Pair<double, double>>();
            foreach (PribeDex.Interop.StruXml.Data.Edge_type horizontalCurve in this.horizontalCurves)
            {
                double currentBaseAngle = Point_type_2d.VectorsAngle(horizontalCurve.X_axis.To2DZ(), AxisHeading2D.X);
                if (horizontalCurve.X_axis.Y < 0.0)
                    currentBaseAngle *= -1.0;
                double start = horizontalCurve.Start_angle.Value + currentBaseAngle;
                double end = horizontalCurve.End_angle.Value + currentBaseAngle;
                Calculation.AngleIn2Pi(ref start);
                Calculation.AngleIn2Pi(ref end);
                pairList.Add(new Pair<double, double>(start, end));
            }
            foreach (PribeDex.Interop.StruXml.Data.Edge_type straightLine in this.straightLines)
                pairList.Add(this.StraightLinesAngleRange(straightLine));
            double num1 = 0.0;
            double num2 = 0.0;
            double num3 = double.MaxValue;
            double num4 = double.MaxValue;
            // The start is the First angle whose ReverseClockwiseAngle from the wall start is
            // smallest. The end is the Second angle whose ReverseClockwiseAngle to the wall end is
            // smallest. Ties keep the earlier pair.
            foreach (Pair<double, double> pair in pairList)
            {
                double revClockwiseAngle1 = Calculation.ReverseClockwiseAngle(edgeType.Start_angle.Value, pair.First);
                if (revClockwiseAngle1 < num3)
                {
                    num3 = revClockwiseAngle1;
                    num1 = pair.First;
                }
                double revClockwiseAngle2 = Calculation.ReverseClockwiseAngle(pair.Second, edgeType.End_angle.Value);
                if (revClockwiseAngle2 < num4)
                {
                    num4 = revClockwiseAngle2;
                    num2 = pair.Second;
                }
            }
            this.start_angle = num1;
            this.end_angle = num2;
        }

        /// <summary>
        /// The pair is the angular span a line covers around the centre. For endpoint angles 0.2
        /// and 6.0, sorting gives (0.2, 6.0), but the span of 5.8 is more than pi, so it is swapped
        /// to (6.0, 0.2), the short way across zero.
        /// </summary>
        private Pair<double, double> StraightLinesAngleRange(PribeDex.Interop.StruXml.Data.Edge_type e)
        {
            double num1 = this.PointsAngle(e.Point[0]);
            double num2 = this.PointsAngle(e.Point[1]);
            if (num2 < num1)
                TemplateCompilation.Swap<double>(ref num1, ref num2);
            if (num2 - num1 > 3.141592653589793)
                TemplateCompilation.Swap<double>(ref num1, ref num2);
            return new Pair<double, double>(num1, num2);
        }

        private double PointsAngle(PribeDex.Interop.StruXml.Data.Point_type_3d p)
        {
            // The signed result is folded onto a full turn: a point below the centre whose angle
            // comes out as 1.0 becomes 2π − 1.0 ≈ 5.28.
            double num = Point_type_2d.VectorsAngle(p.To2DZ() - this.center.To2DZ(), AxisHeading2D.X);
            if (p.Y < this.center.Y)
                num = 6.283185307179586 - num;
            return num;
        }

        private void SetItems()
        {
            this.SetItemNumberAndItemRangeSize();
            this.wallItems = new List<CurvedWallItem>(this.itemNumber);
            double start = this.start_angle;
            double end = start + this.itemRangeSize;
            // Every item gets the same full list of converted arcs and lines, with only its own
            // angle range.
            List<VerticalCylinderLine> lineList = new List<VerticalCylinderLine>();
            VerticalCylinderCoordinateSystem coordinateSystem = new VerticalCylinderCoordinateSystem(this.center, this.radius);
            lineList.AddRange((IEnumerable<VerticalCylinderLine>)coordinateSystem.Convert(this.horizontalCurves));
            lineList.AddRange((IEnumerable<VerticalCylinderLine>)coordinateSystem.Convert(this.straightLines));
            for (int index = 0; index < this.itemNumber; ++index)
            {
                // The end is normalized before each item is built, so a range that passes 2π wraps
                // round. The next start takes this normalized value.
                Calculation.AngleIn2Pi(ref end);
                this.wallItems.Add(new CurvedWallItem(lineList, coordinateSystem, start, end, this.itemRangeSize, this.normalOut));
                start = end;
                end += this.itemRangeSize;
            }
        }

        private void SetItemNumberAndItemRangeSize()
        {
            // A range that wraps past zero adds a full turn: start 5.5 and end 0.5 give 0.5 +
            // 6.283 − 5.5 = 1.283.
            double num2 = !(this.start_angle <= this.end_angle) ? this.end_angle + 6.283185307179586 - this.start_angle : this.end_angle - this.start_angle;
            // A span equal to a full turn, within angle tolerance, has a full turn taken off.
            if (Statics.EqualByAngle(num2, 6.283185307179586))
                num2 -= 6.283185307179586;
            // The item count is the span divided by the resolution size, rounded up. For example,
            // 1.283 / 0.5 = 2.566 gives 3 items of 0.4277 each.
            double num3 = num2 / Statics.ArcItemSizeByResolution;
            this.itemNumber = (int)num3;
            if (num3 > (double)this.itemNumber)
                ++this.itemNumber;
            this.itemRangeSize = num2 / (double)this.itemNumber;
        }

        private void SelectEdgesByTypeAndAlign()
        {
            foreach (PribeDex.Interop.StruXml.Data.Contour_type contour in this.contours)
            {
                foreach (PribeDex.Interop.StruXml.Data.Edge_type edge in contour.Edge)
                {
                    // Lines are kept whatever their direction. Arcs count as horizontal only when
                    // their normal matches Z up to sign, and anything else goes to otherCurves.
                    if (edge.Type == Edgetype.Line)
                        this.straightLines.Add(new PribeDex.Interop.StruXml.Data.Edge_type(edge));
                    else if (edge.Type == Edgetype.Arc && Point_type_3d.AbsEqualByEpsilonAngleAccuracy(edge.Normal, AxisHeading3D.Z))
                    {
                        PribeDex.Interop.StruXml.Data.Edge_type edgeType = new PribeDex.Interop.StruXml.Data.Edge_type(edge);
                        // The normal is turned upward, as for the wall curve in SetAngleRange, so
                        // both are measured the same way round.
                        if (edgeType.Normal.Z < 0.0)
                            edgeType.InvertNormal();
                        this.horizontalCurves.Add(edgeType);
                    }
                    else
                        this.otherCurves.Add(new PribeDex.Interop.StruXml.Data.Edge_type(edge));
                }
            }
        }

        /// <summary>
        /// Only the first contour is checked; it must exist, or indexing throws. One arc with a
        /// normal along Z, either sign, is enough to call the wall curved.
        /// </summary>
        public static bool IsCurvedWall(List<PribeDex.Interop.StruXml.Data.Contour_type> wallContours)
        {
            foreach (PribeDex.Interop.StruXml.Data.Edge_type edge in wallContours[0].Edge)
            {
                if (edge.Type == Edgetype.Arc && Point_type_3d.AbsEqualByEpsilonAngleAccuracy(edge.Normal, AxisHeading3D.Z))
                    return true;
            }
            return false;
        }

        /// <summary>
        /// This is the exact negation of IsCurvedWall, so every wall is reported as one or the
        /// other.
        /// </summary>
        public static bool IsStraightWall(List<PribeDex.Interop.StruXml.Data.Contour_type> wallContours)
        {
            return !CurvedWallSplitter.IsCurvedWall(wallContours);
        }
    }
}
