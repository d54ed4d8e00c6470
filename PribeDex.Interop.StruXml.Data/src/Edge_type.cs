namespace PribeDex.Interop.StruXml.Data {
    using PribeDex.Interop.StruXml.Data.Geometry;
    using System.Xml.Serialization;
    using System.ComponentModel;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System;
    using System.Xml;
    
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("XmlSchemaClassGenerator", "2.1.1162.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(Curve_type))]
    [System.Diagnostics.DebuggerDisplayAttribute("{DebuggerDisplay,nq}")]
    [System.Xml.Serialization.XmlTypeAttribute("edge_type", Namespace="urn:pribedex")]
    public class Edge_type {
        [XmlIgnore]
        [Browsable(false)]
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string DebuggerDisplay => $"{Type}";

        public Edge_type(Edge_type edge)
        {
            Type = edge.Type;

            if(Type == Edgetype.Arc)
            {
                Normal = new Point_type_3d(edge.Normal);
                X_axis = new Point_type_3d(edge.X_axis);
            }
            else if(Type == Edgetype.Circle)
            {
                Normal = new Point_type_3d(edge.Normal);
                X_axis = edge.X_axis != null ? new Point_type_3d(edge.X_axis) : null;
            }

            Radius = edge.Radius;
            RadiusValueSpecified = edge.RadiusValueSpecified;

            Start_angle = edge.Start_angle;
            Start_angleValueSpecified = edge.Start_angleValueSpecified;

            End_angle = edge.End_angle;
            End_angleValueSpecified = edge.End_angleValueSpecified;

            Point = new List<Point_type_3d>();
            foreach(var point in edge.Point)
            {
                Point.Add(new Point_type_3d(point));
            }
        }

        public Edge_type(Point_type_3d startPoint, Point_type_3d endPoint)
        {
            Type = Edgetype.Line;
            Point = new List<Point_type_3d> { startPoint, endPoint };
        }
        public static Edge_type CreateArc(Point_type_3d startPoint, Point_type_3d middlePoint, Point_type_3d endPoint)
        {
            return new Edge_type
            {
                Type = Edgetype.Arc,
                Point = new List<Point_type_3d>(3) { startPoint, middlePoint, endPoint },
            };
        }
        public static Edge_type CreateArc(Point_type_3d centerPoint, Point_type_3d normal, Point_type_3d xaxis, double radius, double startAngle, double endAngle)
        {
            var temp = new Edge_type
            {
                Type = Edgetype.Arc,
                Radius = radius,
                Start_angle = startAngle,
                End_angle = endAngle,


                Normal = normal,
                X_axis = xaxis
            };
            temp.Point = new List<Point_type_3d>(1) { centerPoint };
            temp.FitToZeroStart();
            return temp;
        }
        public static Edge_type CreateLine(Point_type_3d startPoint, Point_type_3d endPoint) 
        {
            return new Edge_type(startPoint, endPoint);
        }
        public static Edge_type CreatePolyline(ICollection<Point_type_3d> points)
        {
            return new Edge_type 
            { 
                Type = Edgetype.Polyline, 
                Point = new List<Point_type_3d>(points) 
            };
        }

        private System.Collections.Generic.List<Point_type_3d> _point;

        private System.Collections.Generic.List<System.Xml.XmlAttribute> _anyAttribute;

        #region Edited fetched from Struxml-v 2019
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("point")]
        public System.Collections.Generic.List<Point_type_3d> Point
        {
            get
            {
                return this._point;
            }
            set
            {
                this._point = value;
            }
        }
        #endregion

        /// <remarks/>
        public Edge_type()
        {
            this._point = new System.Collections.Generic.List<Point_type_3d>();
            this._anyAttribute = new System.Collections.Generic.List<System.Xml.XmlAttribute>();
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("normal")]
        public Point_type_3d Normal
        {
            get;
            set;
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("x_axis")]
        public Point_type_3d X_axis
        {
            get;
            set;
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("edge_connection")]
        public Ec_type Edge_connection
        {
            get;
            set;
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("physical_extent")]
        public Phe_type Physical_extent
        {
            get;
            set;
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("reinforcement_anchorage")]
        public Anc_type Reinforcement_anchorage
        {
            get;
            set;
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute("type")]
        public Edgetype Type
        {
            get;
            set;
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute("radius")]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public double RadiusValue
        {
            get;
            set;
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public bool RadiusValueSpecified {get;set;}

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public double? Radius
        {
            get
            {
                return RadiusValueSpecified ? (double?)RadiusValue : null;
            }
            set
            {
                RadiusValue = value.GetValueOrDefault();
                RadiusValueSpecified = value != null;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute("start_angle")]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public double Start_angleValue
        {
            get;
            set;
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public bool Start_angleValueSpecified {get;set;}

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public double? Start_angle
        {
            get
            {
                return Start_angleValueSpecified ? (double?)Start_angleValue : null;
            }
            set
            {
                Start_angleValue = value.GetValueOrDefault();
                Start_angleValueSpecified = value != null;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute("end_angle")]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public double End_angleValue
        {
            get;
            set;
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public bool End_angleValueSpecified {get;set;}
        [System.Xml.Serialization.XmlIgnore]
        public double? End_angle
        {
            get
            {
                return End_angleValueSpecified ? (double?)End_angleValue : null;
            }
            set
            {
                End_angleValue = value.GetValueOrDefault();
                End_angleValueSpecified = value != null;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlAnyAttributeAttribute()]
        public System.Collections.Generic.List<System.Xml.XmlAttribute> AnyAttribute
        {
            get
            {
                return this._anyAttribute;
            }
            set
            {
                this._anyAttribute = value;
            }
        }
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool AnyAttributeSpecified
        {
            get
            {
                return this.AnyAttribute != null && this.AnyAttribute.Count != 0;
            }
        }

        #region Edited functions from StruXml-v 2019
        /// <summary>
        /// Turns the edge around so that start becomes end and end becomes start.
        /// </summary>
        public void Invert()
        {
            if (Type == Edgetype.Line)
            {
                Point.Reverse();
                return;
            }

            if (Type == Edgetype.Arc)
            {
                if (Point.Count != 1) //three point edge type
                {
                    Point.Reverse();
                    return;
                }
                FitToZeroStart();
                X_axis = (End - Point[0]).Normalized();
                Normal = -Normal;
            }
        }

        /// <summary>
        /// Inverts the edge orientation based on its normal. Only arcs for now.
        /// </summary>
        public void InvertNormal()
        {
            if (Type == Edgetype.Line)
            {
                //edge already goes in the same dir as normal
                return;
            }

            if (Type == Edgetype.Arc)
            {
                Normal.Invert();
                var temp = (double)Start_angle;

                Start_angle = End_angle;
                End_angle = temp;

                Start_angle = ((2 * Math.PI) - Start_angle);
                End_angle = ((2 * Math.PI) - End_angle);
            }
        }
        /// <summary>
        /// Moves the edge by the given vector.
        /// </summary>
        public void Move(Point_type_3d vector)
        {
            foreach (var p in Point)
            {
                p.Move(vector);
            }
        }

        /// <summary>
        /// Refits the angle reference so that the start angle becomes 0.
        /// </summary>
        public void FitToZeroStart()
        {
            if (!Geometry.Statics.NullByAngle((double)Start_angle))
            {
                X_axis.Rotate(Normal, Point_type_3d.NullVector, -(double)Start_angle);
                End_angle = End_angle - Start_angle;
                Start_angle = 0;

                if (End_angle <= Geometry.Statics.AngleAccuracy)
                    End_angle += Geometry.Statics.PIx2;
            }
        }
        public Point_type_3d Heading()
        {
            if (Type == Edgetype.Line)
            {
                var res = Point[1] - Point[0];
                res.Normalize();
                return res;
            }

            if (Type == Edgetype.Arc)
            {
                if (Point.Count == 1) //midpoint edge type
                {
                    return Normal % X_axis;
                }
                var res = Point[2] - Point[0];
                res.Normalize();
                return res;
            }

            if (Type == Edgetype.Circle)
                return Normal % X_axis;

            throw new Geometry.GeometricTypeMismatchException();
        }
        public Point_type_3d SimpleNormal()
        {
            if (Type == Edgetype.Line)
            {
                return (Point[1] - Point[0]).GetSimpleNormalVector();
            }

            if (Type == Edgetype.Arc)
            {
                if (Point.Count == 1) //midpoint edge type
                    return Normal;

                return ((Point[2] - Point[1]) % (Point[0] - Point[1])).Normalized();
            }

            if (Type == Edgetype.Circle)
                return Normal; // YES use the normal

            throw new Geometry.GeometricTypeMismatchException();
        }
        public static Point_type_3d Heading(Edge_type e)
        {
            return e.Heading();
        }
        public Geometry.BoundingCuboid GetCuboid()
        {
            Geometry.BoundingCuboid cub = new Geometry.BoundingCuboid(true);
            if (Type == Edgetype.Line)
            {
                cub.Expand(Point[0]);
                cub.Expand(Point[1]);
            }
            else if (Type == Edgetype.Arc)
            {
                if (Point.Count == 1) //midpoint edge type
                {
                    cub.Expand(Point[0]);
                    //only approx
                    var v = X_axis * (double)Radius; // Start_angle X
                    var w = (Normal % X_axis) * (double)Radius; // sideways 90 degrees from Start_angle X

                    cub.Expand(Point[0] + v);
                    cub.Expand(Point[0] - v);

                    cub.Expand(Point[0] + w);
                    cub.Expand(Point[0] - w);
                }
                else
                {
                    cub.Expand(Point[0]);
                    cub.Expand(Point[1]);
                    cub.Expand(Point[2]);
                    //only approx
                }

            }
            else if (Type == Edgetype.Circle)
            {
                cub.Expand(Point[0]);
                //only approx
                var v = X_axis * (double)Radius;
                var w = (Normal % X_axis) * (double)Radius;

                cub.Expand(Point[0] + v);
                cub.Expand(Point[0] - v);

                cub.Expand(Point[0] + w);
                cub.Expand(Point[0] - w);
            }
            else throw new NotImplementedException(":'(");

            return cub;
        }
        public Point_type_3d Start
        {
            get
            {
                if (Type == Edgetype.Line)
                {
                    return Point[0];
                }

                if (Type == Edgetype.Arc)
                {
                    if (Point.Count == 1) //midpoint edge type
                    {
                        return Point[0] + (X_axis.Rotated(Normal, (double)Start_angle) * (double)Radius);
                    }
                    else
                    {
                        return Point[0];
                    }
                }
                if (Type == Edgetype.Polyline) return Point[0];
                return null;
            }
        }
        public Point_type_3d End
        {
            get
            {
                if (Type == Edgetype.Line)
                {
                    return Point[1];
                }

                if (Type == Edgetype.Arc)
                {
                    if (Point.Count == 1) //midpoint edge type
                    {
                        return Point[0] + (X_axis.Rotated(Normal, (double)End_angle) * (double)Radius);
                    }
                    else
                    {
                        return Point[2];
                    }
                }
                if (Type == Edgetype.Polyline) return Point[Point.Count - 1];
                return null;
            }
        }
        public bool OnEdge(Point_type_3d p)
        {
            if (GetCuboid().Contains(p)) //Quick check not necessary but why not.
            {
                if (Type == Edgetype.Line)
                {
                    var h = this.Heading();
                    var n = h.GetSimpleNormalVector();

                    if ((p - Point[0]).On(n).Length() <= Geometry.Statics.DistanceAccuracy)
                    {
                        //in the line
                        var MyLength = (Point[1] - Point[0]).Length();
                        var l0 = (p - Point[0]).On(h).Length();
                        var l1 = (p - Point[1]).On(h).Length();
                        if (l0 + l1 <= MyLength + (Geometry.Statics.DistanceAccuracy * 2) && (l0 + l1 <= MyLength || p == Point[0] || p == Point[1]))
                        {
                            return true;
                        }
                        else return false;
                        //outside the two outside points
                    }
                    return false;
                }

                if (Type == Edgetype.Arc)
                {
                    if (Point.Count == 1) //midpoint edge type
                    {
                        //is on plane and on sphere
                        var l = p - Point[0];
                        if (l.On(Normal).Length() <= Geometry.Statics.DistanceAccuracy && Math.Abs(l.Length() - (double)Radius) <= Geometry.Statics.DistanceAccuracy)
                        {
                            //is in cylinder
                            //so it must be between starting and ending angles
                            var m = new Geometry.QuadraticMatrix3(X_axis, Normal % X_axis, Normal);
                            var an = Geometry.Calculation.ReverseClockwiseAngle(m * X_axis, (m * l).Normalized());

                            if (Geometry.Calculation.IsAngleOnAngleRange(an, (double)Start_angle, (double)End_angle) || p == Start || p == End)
                                return true;

                            else return false;
                        }
                    }
                    else
                    {
                        throw new NotImplementedException(":'(");
                    }
                    return false;
                }
                if (Type == Edgetype.Circle)
                {
                    var w = p - Point[0];
                    if (w.On(Normal).Length() <= Geometry.Statics.DistanceAccuracy && Math.Abs(w.Length() - (double)Radius) <= Geometry.Statics.DistanceAccuracy)
                        return true;

                    return false;
                }
                throw new NotImplementedException(":'(");
            }
            return false;
        }
        public double Length()
        {
            if (Type == Edgetype.Line)
            {
                return (Point[1] - Point[0]).Length();
            }

            if (Type == Edgetype.Arc)
            {
                if (Point.Count == 1) //midpoint edge type
                {
                    //The arc is counted clockwise so
                    if (Geometry.Statics.LessByAngle((double)Start_angle, (double)End_angle))
                        return ((double)End_angle - (double)Start_angle) * (double)Radius;

                    return (((double)End_angle + (2 * Math.PI)) - (double)Start_angle) * (double)Radius;
                }

                // Formula for general arcs.
                var a = (Point[2] - Point[1]).Length();
                var b = (Point[0] - Point[2]).Length();
                var c = (Point[1] - Point[0]).Length();

                if (Geometry.Statics.NullByDistance(a) || Geometry.Statics.NullByDistance(b) || Geometry.Statics.NullByDistance(c))
                    return 0;

                var alpha = Geometry.Calculation.AngleOnC(Point[1], Point[2], Point[0]);

                var R = a / (2 * Math.Sin(alpha));

                var m = (Point[0] + Point[1]) / 2;
                var dirVS = (Point[1] - Point[0]).Normalized();
                var normalXS = ((Point[2] - Point[1]) % (Point[0] - Point[1])).Normalized() % dirVS;

                var d = Math.Sqrt((R * R) - Math.Pow(c / 2, 2));

                var middlepoint = m + (normalXS * d);

                return Geometry.Calculation.AngleOnC(Point[0], Point[2], middlepoint) * R;
            }

            if (Type == Edgetype.Circle)
            {
                return (2 * Math.PI) * (double)Radius;
            }

            double res = 0;
            for (int i = 1; i < Point.Count; i++)
            {
                res += (Point[i] - Point[i - 1]).Length();
            }
            return res;
        }
        #endregion
        
    }
}
