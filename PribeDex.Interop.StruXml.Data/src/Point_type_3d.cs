namespace PribeDex.Interop.StruXml.Data {
    using System.Xml.Serialization;
    using System;
    using System.Diagnostics;

    using PribeDex.Interop.StruXml.Data.Geometry;

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("XmlSchemaClassGenerator", "2.1.1162.0")]
    [Serializable()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute("point_type_3d", Namespace="urn:pribedex")]
    [XmlInclude(typeof(Location_value))]
    [XmlInclude(typeof(Topbottom_value))]
    [DebuggerDisplay("{DebuggerDisplay, nq}")]
    public class Point_type_3d : Point_type_2d {
        public static Point_type_3d UnitX {
            get { return new Point_type_3d( 1, 0, 0); }
        }

        public static Point_type_3d UnitY {
            get { return new Point_type_3d( 0, 1, 0); }
        }

        public static Point_type_3d UnitZ {
            get { return new Point_type_3d( 0, 0, 1); }
        }

        public static Point_type_3d NullVector {
            get { return new Point_type_3d(0, 0, 0); }
        }
        
        public Point_type_3d(double x, double y, double z) : base(x, y) {
            this.Z = z;
        }

        public Point_type_3d(Point_type_3d p)
            : this(p.X, p.Y, p.Z) {
        }

        public Point_type_3d(Point_type_2d p)
            : this(p.X, p.Y, 0.0) {
        }

        public Point_type_3d()
            : base() {
        }
        
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string DebuggerDisplay {
            get { return string.Format("X = {0}, Y = {1}, Z = {2}", Math.Round(X, 3), Math.Round(Y,3), Math.Round(Z,3)); }
        }

        #pragma warning disable 1591
        
        [System.Xml.Serialization.XmlAttributeAttribute("z")]
        public double Z {
            get;
            set;
        }

        public double Length() {
            return Math.Sqrt(X * X + Y * Y + Z * Z);
        }

        public override void Normalize() {
            var length = Length();
            if (length.NullByAngle()) {
                throw new ArithmeticException("Vector with zero length cannot be normalized!");
            }
            X = X / length;
            Y = Y / length;
            Z = Z / length;
        }

        public Point_type_3d Normalized() {
            Point_type_3d n = new Point_type_3d(this);
            n.Normalize();
            return n;
        }

        public void ResizeTo(double newSize) {
            var length = Length();
            var coeff = newSize / length;
            X *= coeff;
            Y *= coeff;
            Z *= coeff;
        }

        public Point_type_3d Resized(double newSize) {
            var rez = new Point_type_3d(this);
            rez.ResizeTo(newSize);
            return rez;
        }

        public override void Invert() {
            X = -X;
            Y = -Y;
            Z = -Z;
        }

        public Point_type_3d Inverted() {
            return -this;
        }
        
        public double DistanceFrom(Point_type_3d p) {
            double dx = X - p.X;
            double dy = Y - p.Y;
            double dz = Z - p.Z;
            return Math.Sqrt(dx * dx + dy * dy + dz * dz);
        }

        public Point_type_3d Heading(Point_type_3d p) {
            double dx = p.X - X;
            double dy = p.Y - Y;
            double dz = p.Z - Z;
            return new Point_type_3d(dx, dy, dz).Normalized();
        }

        public void Move(Point_type_3d v) {
            X = X + v.X;
            Y = Y + v.Y;
            Z = Z + v.Z;
        }

        public Point_type_2d To2D(Axis a) {
            switch (a) {
                case Axis.X:
                    return new Point_type_2d(Y, Z);
                case Axis.Y:
                    return new Point_type_2d(Z, X);
                default:
                    return To2DZ();
            }
        }

        public Point_type_2d To2DZ()
        {
            return new Point_type_2d(X, Y);
        }

        #pragma warning restore 1591
        #region force operator overloading

        public static Point_type_3d operator +(Point_type_3d p1, Point_type_3d p2)
        {
            return new Point_type_3d(p1.X + p2.X, p1.Y + p2.Y, p1.Z + p2.Z);
        }

        public static Point_type_3d operator -(Point_type_3d p1, Point_type_3d p2)
        {
            return new Point_type_3d(p1.X - p2.X, p1.Y - p2.Y, p1.Z - p2.Z);
        }

        public static Point_type_3d operator -(Point_type_3d p)
        {
            return new Point_type_3d(-p.X, -p.Y, -p.Z);
        }

        public static Point_type_3d operator *(Point_type_3d p, double m)
        {
            return new Point_type_3d(p.X * m, p.Y * m, p.Z * m);
        }

        public static Point_type_3d operator /(Point_type_3d p, double d)
        {
            return new Point_type_3d(p.X / d, p.Y / d, p.Z / d);
        }

        public static double operator *(Point_type_3d p1, Point_type_3d p2)
        {
            return p1.X * p2.X + p1.Y * p2.Y + p1.Z * p2.Z;
        }

        public static Point_type_3d operator %(Point_type_3d p1, Point_type_3d p2)
        {
            return new Point_type_3d(p1.Y * p2.Z - p1.Z * p2.Y, -(p1.X * p2.Z - p1.Z * p2.X), p1.X * p2.Y - p1.Y * p2.X);
        }

        public static Point_type_3d RotateLocalY(Point_type_3d localX, Point_type_3d localY, double rotation)
        {
            Point_type_3d localZ = localX % localY;
            var cos = Math.Cos(rotation);
            var sin = Math.Sin(rotation);
            return localY * cos + localZ * sin;
        }
        #endregion force operator
        #region rel operator overloading

        public static bool operator ==(Point_type_3d p1, Point_type_3d p2)
        {
            if ((object)p1 == null && (object)p2 == null)
            {
                return true;
            }

            if ((object)p1 == null || (object)p2 == null)
            {
                return false;
            }
            return p1.DistanceFrom(p2) <= Statics.DistanceAccuracy;
        }

        public static bool operator !=(Point_type_3d p1, Point_type_3d p2)
        {
            if ((object)p1 == null && (object)p2 == null)
            {
                return false;
            }

            if ((object)p1 == null || (object)p2 == null)
            {
                return true;
            }
            return p1.DistanceFrom(p2) > Statics.DistanceAccuracy;
        }

        public static bool operator <(Point_type_3d p1, Point_type_3d p2)
        {
            if (p1.X < p2.X - Statics.DistanceAccuracy)
            {
                return true;
            }
            else if (p1.X.EqualByDistance(p2.X))
            {
                if (p1.Y < p2.Y - Statics.DistanceAccuracy)
                {
                    return true;
                }
                else if (p1.Y.EqualByDistance(p2.Y) && p1.Z < p2.Z - Statics.DistanceAccuracy)
                {
                    return true;
                }
            }

            return false;
        }

        public static bool operator >(Point_type_3d p1, Point_type_3d p2)
        {
            return !(p1 < p2) && p1 != p2;
        }
        #endregion rel operator overloading

        #region GeomStudyCollectedHelper
        public static bool EqualByDistanceAccuracy(Point_type_3d a, Point_type_3d b)
        {
            return a.DistanceFrom(b) <= Statics.DistanceAccuracy;
        }

        public static bool EqualByEpsilonAngleAccuracy(Point_type_3d a, Point_type_3d b)
        {
            return a.DistanceFrom(b) <= Statics.AngleAccuracy;
        }

        public static bool AbsEqualByDistanceAccuracy(Point_type_3d a, Point_type_3d b)
        {
            return
                EqualByDistanceAccuracy(a, b) ||
                EqualByDistanceAccuracy(a.Inverted(), b);
        }

        public static bool AbsEqualByEpsilonAngleAccuracy(Point_type_3d a, Point_type_3d b)
        {
            return
                EqualByEpsilonAngleAccuracy(a, b) ||
                EqualByEpsilonAngleAccuracy(a.Inverted(), b);
        }

        public Point_type_3d GetSimpleNormalVector()
        {
            if (Length() <= Statics.AngleAccuracy)
            {
                throw new InvalidOperationException("Determination of perpendicular vector for a null vector is invalid.");
            }

            Point_type_3d n = Normalized();

            if (n.EqualWithGlobalZ())
            {
                return Point_type_3d.UnitX;
            }
            else if ((-n).EqualWithGlobalZ())
            {
                return -Point_type_3d.UnitX;
            }

            Point_type_3d res = Point_type_3d.UnitZ % n;
            if (res.Length() < Statics.p64)  //critical angle, distance preciseness
            {
                res = Point_type_3d.UnitY % n;
            }
            res.Normalize();
            return res;
        }

        public bool IsNullVectorByEpsilon()
        {
            return Length().EqualByAngle(0);
        }

        public bool IsNullVectorByDistance()
        {
            return Length().EqualByDistance(0);
        }

        public bool IsUnitVector()
        {
            return Length().EqualByAngle(1);
        }

        public bool IsUnitVertical()
        {
            return X.EqualByAngle(0) && Y.EqualByAngle(0);
        }

        public bool IsUnitHorizontal()
        {
            return Z.EqualByAngle(0);
        }

        /// <summary>
        /// Vektor szog merolegesseg ervenyesseg vizsgalata
        /// </summary>
        /// <param name="oth"></param>
        /// <returns></returns>
        public bool IsPerpendicular(Point_type_3d oth)
        {
            var me = Normalized();
            var other = oth.Normalized();
            return (me % other).IsUnitVector();
        }
        #endregion GeomStudyCollectedHelper

        #region statics

        public static Point_type_3d Heading(Point_type_3d a, Point_type_3d b)
        {
            Point_type_3d h = b - a;
            h.Normalize();
            return h;
        }
        #endregion statics

        public Axis GetProjectionAxis() 
        {
            var xa = Math.Abs(X);
            var ya = Math.Abs(Y);
            var za = Math.Abs(Z);
            if (xa >= ya && xa >= za)
            {
                return Axis.X;
            }
            else if (ya > xa && ya >= za)
            {
                return Axis.Y;
            }
            else
            {
                return Axis.Z;
            }
        }

        public Point_type_3d ProjectTo(Point_type_3d normalized)
        {
            return normalized * (this * normalized);
        }

        /// <summary>
        /// Sense aware.
        /// </summary>
        /// <param name="normalized"></param>
        /// <returns></returns>
        public double ProjectionLength(Point_type_3d normalized)
        {
            var proj = ProjectTo(normalized);
            if (proj.IsNullVectorByDistance())
            {
                return 0;
            }

            return proj.Normalized().EqualByAngle(normalized) ? proj.Length() : -proj.Length();
        }

        #region Utils - O for Orientation determination

        /// <summary>
        /// Via value relation to epsilon gild distinct equal type / value pairs to have matching
        /// numbers. (Float type values are equal by epsilon only, but never identical.)
        /// </summary>
        /// <returns></returns>
        public Point_type_3d GildByEpsilon()
        {
            return new Point_type_3d(X.GildByEpsilon(), Y.GildByEpsilon(), Z.GildByEpsilon());
        }

        public Point_type_3d On(Point_type_3d o)
        {
            var la = Length();
            var lb = o.Length();
            var lc = (o - this).Length();

            if (la.NullByAngle())
            {
                return Point_type_3d.NullVector;
            }
            
            var lenghtValue = la * ((la * la + lb * lb - lc * lc) / (2 * la * lb));
            return o.Resized(lenghtValue);
        }

        /// <summary>
        /// Rotate about axis with angle. CounterClockWise
        /// </summary>
        /// <param name="axis"></param>
        /// <param name="center"></param>
        /// <param name="angle"></param>
        public void Rotate(Point_type_3d axis, Point_type_3d center, double angle)
        {
            var rez = Rotated(axis, center, angle);
            if (Double.IsNaN(rez.X) || Double.IsNaN(rez.Y) || Double.IsNaN(rez.Z))
            {
				throw new ArithmeticException("Not a number!");
			}
			this.X = rez.X;
			this.Y = rez.Y;
			this.Z = rez.Z;
		}
	
		/// <summary>
		/// Calculate rotation of point.
		/// </summary>
		/// <param name="axis">rotation axis</param>
		/// <param name="center">point on the axis about which rotation is performed.</param>
		/// <param name="angle">Rotation angle</param>
		/// <returns>Point_type_3d</returns>
		public Point_type_3d Rotated(Point_type_3d axis, Point_type_3d center, double angle) {

            // subtract with center
            Point_type_3d r0 = this - center;  // => vector

            // Get the projection of the v to the axis
            Point_type_3d axisprojection = r0.On(axis);
            
            // counter point
            Point_type_3d rotEff = r0 - axisprojection;
            if (rotEff.IsNullVectorByEpsilon())
            {
                return center + axisprojection;
            }

            Point_type_3d rotEffNormalized = rotEff.Normalized();
            Point_type_3d axisNormalized = axis.Normalized();

            // Get the rotational effective part of the rotation

            // sVectorPerpRot
            Point_type_3d basisComplementer = axisNormalized % rotEffNormalized;

            QuadraticMatrix3 t = new QuadraticMatrix3(rotEffNormalized, basisComplementer, axisNormalized);

            Point_type_3d vpr = t * r0;

            // Calculate the rotation

            // Get the projections - to the rotational basis

            var length = Math.Sqrt(vpr.X * vpr.X + vpr.Y * vpr.Y);
            Point_type_3d vPos = new Point_type_3d(
                Math.Cos(angle) * length,
                Math.Sin(angle) * length,
                vpr.Z);

            // Get the rotated - keep in mind that this a counterclockwise rotation
            Point_type_3d result = new QuadraticMatrix3(t * Point_type_3d.UnitX, t * Point_type_3d.UnitY, t * Point_type_3d.UnitZ) * vPos;

            return result + center;
        }

        public Point_type_3d Rotated(Point_type_3d axis, double angle)
        {
            return Rotated(axis, Point_type_3d.NullVector, angle);
        }

        public Point_type_3d Regulate()
        {
            if (X.NullByAngle())
            {
                if (Y.NullByAngle())
                {
                    if (Z < 0)
                    {
                        return -this;
                    }
                }
                else if (Y < 0)
                {
                    return -this;
                }
            }
            else if (X < 0)
            {
                return -this;
            }
            return this;
        }

        public Point_type_3d RegulateZYX()
        {
            if (Z.NullByAngle())
            {
                if (Y.NullByAngle())
                {
                    if (X < 0)
                    {
                        return -this;
                    }
                }
                else if (Y < 0)
                {
                    return -this;
                }
            }
            else if (Z < 0)
            {
                return -this;
            }
            return this;
        }

        public bool EqualWithGlobalX() {
            return this.EqualByAngle(Point_type_3d.UnitX);
        }

        public bool EqualWithGlobalY() {
            return this.EqualByAngle(Point_type_3d.UnitY);
        }

        public bool EqualWithGlobalZ() {
            return this.EqualByAngle(Point_type_3d.UnitZ);
        }
        #endregion utils
    }
}
