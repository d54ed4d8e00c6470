/*
 * Splits a curved wall's contours into regions laid along the wall's vertical cylinder. Splitter
 * sorts the edges of every contour into straight lines, arcs whose normal lies on the Z axis, and
 * the rest. It takes the cylinder's center and radius from the first such arc and finds the wall's
 * angular span around that center from the host Wall's location curve and the edges. It then cuts
 * the span into equal pieces, makes a CurvedWallItem for each, and joins their regions. The
 * private steps pass results through fields, so they must run in the order Splitter calls them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using PribeDex.Interop.StruXml.Data;
using PribeDex.Interop.StruXml.Data.Geometry;
using Autodesk.Revit.DB;
using Geometry = PribeDex.Interop.StruXml.Data.Geometry;

namespace PribeDex.Interop.StruXml.Revit.Export
{
    class CurvedWallSplitter
    {
        #region Members
        //вход в конвертер
        private List<Contour_type> contours;
        /// <summary>
        /// Its Host is cast to Wall in SetAngleRange to read the wall's location curve.
        /// </summary>
        private AnalyticalElement<WallType> analyticalElement;

        //промежуточное преобразование
        private List<Edge_type> straightLines; 
        /// <summary>
        /// Arcs whose normal is ±Z, stored with the normal pointing up; the first one supplies
        /// center and radius.
        /// </summary>
        private List<Edge_type> horizontalCurves;
        private List<Edge_type> otherCurves;
        
        //выход из конвертера
        /// <summary>
        /// центр формирующий цилиндр - это локальное начало координат относительно которого строим стены
        /// </summary>
        private Point_type_3d center;
        /// <summary>
        /// радиус формирующий цилиндр - это масштаб орт
        /// </summary>
        private double radius;
        /// <summary>
        /// Start of the wall's span as a global angle around center, set by SetAngleRange; it may
        /// exceed end_angle when the span crosses angle 0.
        /// </summary>
        private double start_angle;
        private double end_angle;
        /// <summary>
        /// если нормаль не наружу - инвертировать отрисовку каждого итема
        /// </summary>
        private bool normalOut;
        //список закруглённых стен
        private List<CurvedWallItem> wallItems;
        /// <summary>
        /// Count of pieces and the equal angular width of each, set together by
        /// SetItemNumberAndItemRangeSize.
        /// </summary>
        private int itemNumber;
        private double itemRangeSize;

        #endregion

        #region API

        /// <summary>
        /// Keeps the passed list itself; edges are copied one by one later, in
        /// SelectEdgesByTypeAndAlign.
        /// </summary>
        public CurvedWallSplitter(List<Contour_type> wallContours, AnalyticalElement<WallType> wallAnalyticalElement)
        {
            this.contours = wallContours;
            this.analyticalElement = wallAnalyticalElement;
            this.normalOut = false;
        }

        /// <summary>
        /// The three lists are recreated on each call, so a second call does not add edges twice.
        /// The input must hold at least one horizontal arc, because SetCenterAndRadius indexes the
        /// first.
        /// </summary>
        public List<SimpleRegion> Splitter()
        {
            straightLines = new List<Edge_type>();
            horizontalCurves = new List<Edge_type>();
            otherCurves = new List<Edge_type>();

            this.SelectEdgesByTypeAndAlign();
            this.SetCenterAndRadius();
            this.SetAngleRange();
            this.SetItems();

            List<SimpleRegion> iteratorRetval = new List<SimpleRegion>();
            foreach (CurvedWallItem i in wallItems)
            {
                iteratorRetval.AddRange(i.GetRegionsFromItemPlane());
            }
            return iteratorRetval;
        }

        #endregion
        #region Contour-Edge Processing
        private void SetCenterAndRadius()
        {
            // Point[0] of the arc edge is used as the cylinder's center.
            center = horizontalCurves[0].Point[0];
            radius = horizontalCurves[0].Radius;
        }

        private void SetAngleRange()
        {
            Wall wall = analyticalElement.Host as Wall;
            Edge_type wallEdge = (wall.Location as LocationCurve).Curve.ToEdge()[0];
            // The normal is made to point up so the start-to-end direction is counter-clockwise,
            // matching the arcs in horizontalCurves; as for them, this is done before the angles
            // are turned into global ones.
            if (wallEdge.Normal.Z < 0)
            {
                wallEdge.InvertNormal();
            }

            // Unsigned angle between the edge's local X axis and global X, negated when the axis
            // points to negative Y. Adding it turns the edge's local start and end angles into
            // global ones.
            double angle = Point_type_2d.VectorsAngle(wallEdge.X_axis.To2DZ(), Geometry.AxisHeading2D.X);
            if (wallEdge.X_axis.Y < 0)
            {
                angle *= -1;
            }
            double start_angle = wallEdge.Start_angle + angle;
            double end_angle = wallEdge.End_angle + angle;
            Geometry.Calculation.AngleIn2Pi(ref start_angle);
            Geometry.Calculation.AngleIn2Pi(ref end_angle);
            wallEdge.Start_angle = start_angle;
            wallEdge.End_angle = end_angle;

            List<Pair<double, double>> angleRanges = new List<Pair<double, double>>();
            foreach (Edge_type e in horizontalCurves)
            {
                angle = Point_type_2d.VectorsAngle(e.X_axis.To2DZ(), Geometry.AxisHeading2D.X);
                if (e.X_axis.Y < 0)
                {
                    angle *= -1;
                }
                double start = e.Start_angle + angle;
                double end = e.End_angle + angle;
                Geometry.Calculation.AngleIn2Pi(ref start);
                Geometry.Calculation.AngleIn2Pi(ref end);
                angleRanges.Add(new Pair<double, double>(start, end));
            }
            foreach (Edge_type l in straightLines)
            {
                angleRanges.Add(StraightLinesAngleRange(l));
            }
            // The two running minima start at double.MaxValue, so the first range always replaces
            // them.
            double incline = 0, decline = 0, inclineSquare = double.MaxValue, declineSquare = double.MaxValue;
            foreach (Pair<double, double> p in angleRanges)
            {
                // Picks the range start with the smallest ReverseClockwiseAngle from the wall's
                // start, and below the range end with the smallest one up to the wall's end.
                double frontSquare = Geometry.Calculation.ReverseClockwiseAngle(wallEdge.Start_angle, p.First);
                if (frontSquare < inclineSquare)
                {
                    inclineSquare = frontSquare;
                    incline = p.First;
                }
                double backSquare = Geometry.Calculation.ReverseClockwiseAngle(p.Second, wallEdge.End_angle);
                if (backSquare < declineSquare)
                {
                    declineSquare = backSquare;
                    decline = p.Second;
                }
            }
            this.start_angle = incline;
            this.end_angle = decline;
        }

        /// <summary>
        /// Example: endpoint angles 6.0 and 0.1 are first ordered to (0.1, 6.0). Their gap of 5.9
        /// is more than π, so they are swapped back to (6.0, 0.1), a short range that crosses angle
        /// 0.
        /// </summary>
        private Pair<double, double> StraightLinesAngleRange(Edge_type e)
        {
            double start = this.PointsAngle(e.Point[0]);
            double end = this.PointsAngle(e.Point[1]);

            //порядок внутр. функции PointsAngle() - k,j - может быть смещён из-за стороны
            if (end < start)
            {
                TemplateCompilation.Swap(ref start, ref end);
            }
            //переход 2Pi слева и обратный переход справа
            if (end - start > Math.PI)
            {
                TemplateCompilation.Swap(ref start, ref end);
            }
            return new Pair<double, double>(start, end);
        }

        /// <summary>
        /// Polar angle of p around center over a full turn. Points below the center get 2π minus
        /// the angle from VectorsAngle, so an angle of π/2 there becomes 3π/2.
        /// </summary>
        private double PointsAngle(Point_type_3d p)
        {
            Point_type_2d vector_point = p.To2DZ() - center.To2DZ();
            double angle = Point_type_2d.VectorsAngle(vector_point, Geometry.AxisHeading2D.X);
            if (p.Y < center.Y)
            {
                angle = 2 * Math.PI - angle;
            }
            return angle;
        }

        private void SetItems()
        {
            this.SetItemNumberAndItemRangeSize();
            wallItems = new List<CurvedWallItem>(itemNumber);
            double current_angle = start_angle;
            double end = current_angle + itemRangeSize;
			// All items receive this same list, built from horizontal arcs and straight lines
			// converted to coordinates of the center/radius cylinder.
			List<Geometry.VerticalCylinderLine> regions = new List<Geometry.VerticalCylinderLine>();
            Geometry.VerticalCylinderCoordinateSystem cylinderCoordinateSystem = new Geometry.VerticalCylinderCoordinateSystem(center, radius);
            regions.AddRange(cylinderCoordinateSystem.Convert(horizontalCurves));
            regions.AddRange(cylinderCoordinateSystem.Convert(straightLines));
            for (int j = 0; j < itemNumber; j++)
            {
                // The end is wrapped before each item is made, and the next item starts from the
                // wrapped value. A span running past 2π is therefore split at angle 0.
                Geometry.Calculation.AngleIn2Pi(ref end);
                wallItems.Add(new CurvedWallItem(regions, cylinderCoordinateSystem, current_angle, end, itemRangeSize, normalOut));
                current_angle = end;
                end += itemRangeSize;
            }
        }

        private void SetItemNumberAndItemRangeSize()
        {
            double angle = 0;
            // Counter-clockwise sweep from start to end. Example: start 5.0, end 1.0 gives 1.0 +
            // 2π − 5.0 ≈ 2.28.
            if (start_angle <= end_angle)
            {
                angle = end_angle - start_angle;
            }
            else
            {
                angle = end_angle + 2 * Math.PI - start_angle;
            }
            if (angle.AngleAccuracyEqual(2 * Math.PI))
            {
                angle -= 2 * Math.PI;
            }
            // The count is rounded up, so no piece is wider than ArcItemSizeByResolution. Example:
            // a sweep of 1.0 with a size of 0.3 gives 3.33, so 4 pieces of 0.25 each.
            double division_result = angle / Geometry.Statics.ArcItemSizeByResolution;
            this.itemNumber = (int)division_result;
            if (division_result > this.itemNumber)
            {
                this.itemNumber++;
            }
            this.itemRangeSize = angle / this.itemNumber;
        }

        private void SelectEdgesByTypeAndAlign()
        {
            foreach (Contour_type c in contours)
            {
                /*ОБРАБАТЫВАЕМ ТОЛЬКО КРИВЫЕ С P0_X ЛЕЖАЩЕЙ В XOY - ТАКОВЫ стены И ВСЕ ЭЛЕМЕНТЫ*/
                foreach (Edge_type e in c.Edge)
                {
                    if (e.Type == Edgetype.Straight)
                    {
                        // Each edge is copied with new Edge_type(e), so the later normal flip and
                        // conversions leave the caller's contours unchanged.
                        this.straightLines.Add(new Edge_type(e));
                    }
                    else if (e.Type == Edgetype.Arc && Point_type_3d.AbsEqualByEpsilonAngleAccuracy(e.Normal, Geometry.AxisHeading3D.Z))
                    {
                        Edge_type e1 = new Edge_type(e);
                        // Flips downward normals to give every stored arc the same upward
                        // orientation as the wall edge in SetAngleRange.
                        if (e1.Normal.Z < 0)
                        {
                            e1.InvertNormal();
                        }
                        this.horizontalCurves.Add(e1);
                    }
                    else
                    {
                        this.otherCurves.Add(new Edge_type(e));
                    }
                }
            }
        }

        public static bool IsCurvedWall(List<Contour_type> wallContours)
        {
            // Only the first contour is checked; a single ±Z-normal arc is enough to count the
            // wall as curved.
            foreach (Edge_type e in wallContours[0].Edge)
            {
                if (e.Type == Edgetype.Arc && Point_type_3d.AbsEqualByEpsilonAngleAccuracy(e.Normal, Geometry.AxisHeading3D.Z))
                {
                    return true;
                }
            }
            return false;
        }
        public static bool IsStraightWall(List<Contour_type> wallContours)
        {
            return !IsCurvedWall(wallContours);
        }

        #endregion
    }
}
