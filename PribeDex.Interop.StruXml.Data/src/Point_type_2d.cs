namespace PribeDex.Interop.StruXml.Data {
    using System.Xml.Serialization;
    using System.Linq;
    using System;
    using System.Diagnostics;

    using PribeDex.Interop.StruXml.Data.Geometry;

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("XmlSchemaClassGenerator", "2.1.1162.0")]
    [Serializable()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute("point_type_2d", Namespace="urn:pribedex")]
    [XmlInclude(typeof(Point_type_3d))]
    [XmlInclude(typeof(Location_value))]
    [XmlInclude(typeof(Topbottom_value))]
    [DebuggerDisplay("{DebuggerDisplay, nq}")]
    public class Point_type_2d : Point_type_1d {
        public Point_type_2d(double x, double y) : base(x) {
            this.Y = y;
        }

        public Point_type_2d(Point_type_2d p)
            : this(p.X, p.Y) {
        }

        public Point_type_2d()
            : base() {
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string DebuggerDisplay {
            get { return string.Format("X = {0}, Y = {1}", Math.Round(X,3), Math.Round(Y,3)); }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute("y")]
        public double Y {
            get;
            set;
        }

        public virtual void Normalize() {
            var length = Math.Sqrt(X * X + Y * Y);
            X = X / length;
            Y = Y / length;
        }

        public Point_type_2d Normalized() {
            Point_type_2d n = new Point_type_2d(this);
            n.Normalize();
            return n;
        }

        public virtual void Invert() {
            X *= -1;
            Y *= -1;
        }

        public static double operator *(Point_type_2d p1, Point_type_2d p2) {
            return p1.X * p2.X + p1.Y * p2.Y;
        }

        public static double VectorsAngle(Point_type_2d v1, Point_type_2d v2)
        {
            return NormalisedVectorsAngle(v1.Normalized(), v2.Normalized());
        }

        public static double NormalisedVectorsAngle(Point_type_2d v1, Point_type_2d v2)
        {
            return Math.Acos(v1 * v2);
        }

        public double DistanceFrom(Point_type_2d p)
        {
            double dx = X - p.X;
            double dy = Y - p.Y;
            return Math.Sqrt(dx * dx + dy * dy);
        }

        public bool IsInContour(ContourAssist other) {
            if (other.BoundingRectangle.Contains(this)) {
                int nCntr = 0;
                var x = X;
                var y = Y;
                foreach (var line in other.Contour) {
                    if (!line.Edge2D.First.X.EqualByDistance(line.Edge2D.Second.X) && line.Edge2D.First.X <= x && x < line.Edge2D.Second.X) {
                        var weight = (x - line.Edge2D.First.X) / (line.Edge2D.Second.X - line.Edge2D.First.X);
                        var intersectionY = line.Edge2D.First.Y + (line.Edge2D.Second.Y - line.Edge2D.First.Y) * weight;
                        if (intersectionY.EqualByAngle(y) || y > intersectionY) {
                            nCntr++;
                        }
                    }
                }
                if (nCntr % 2 == 1) {
                    return true;
                }
            }
            return false;
        }
        #region rel operator overloading

        public static Point_type_2d operator -(Point_type_2d p1, Point_type_2d p2)
        {
            return new Point_type_2d (p1.X - p2.X, p1.Y - p2.Y);
        }

        public static bool operator ==(Point_type_2d p1, Point_type_2d p2)
        {
            if (ReferenceEquals(p1, p2)) return true;
            if (ReferenceEquals(p1, null) || ReferenceEquals(p2, null)) return false;
            return p1.DistanceFrom(p2) <= Statics.DistanceAccuracy;
        }

        public static bool operator !=(Point_type_2d p1, Point_type_2d p2)
        {
            if (ReferenceEquals(p1, p2)) return false;
            if (ReferenceEquals(p1, null) || ReferenceEquals(p2, null)) return true;
            return p1.DistanceFrom(p2) > Statics.DistanceAccuracy;
        }

        public static bool operator <(Point_type_2d p1, Point_type_2d p2)
        {
            if (p1.X.LessByDistance(p2.X))
            {
                return true;
            }
            else if (p1.X.EqualByDistance(p2.X) && p1.Y.LessByDistance(p2.Y))
            {
                return true;
            }

            return false;
        }

        public static bool operator >(Point_type_2d p1, Point_type_2d p2)
        {
            return p2 < p1;
        }
        #endregion rel operator
    }
}
