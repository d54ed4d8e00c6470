#pragma warning disable 1591

namespace PribeDex.Interop.StruXml.Data
{
    using PribeDex.Interop.StruXml.Data.Geometry;
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Diagnostics;
    using System.Xml.Serialization;
    

    [System.CodeDom.Compiler.GeneratedCodeAttribute("XmlSchemaClassGenerator", "2.1.1162.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute("bar_part_type", Namespace="urn:pribedex")]
    public class Bar_part_type
    {

        [System.Xml.Serialization.XmlIgnore]
        private System.Collections.Generic.List<Connectivity_type> _connectivity;

        [System.Xml.Serialization.XmlIgnore]
        private System.Collections.Generic.List<Buckling_record> _buckling_data;

        [System.Xml.Serialization.XmlIgnore]
        private System.Collections.Generic.List<Bar_stiffness_factor_record> _stiffness_modifiers;

        [System.Xml.Serialization.XmlIgnore]
        private System.Collections.Generic.List<System.Xml.XmlElement> _any;

        [System.Xml.Serialization.XmlIgnore]
        private System.Collections.Generic.List<System.Xml.XmlAttribute> _anyAttribute;

        [System.Xml.Serialization.XmlIgnore]
        private string _hash_order_id = "-1";

        [System.Xml.Serialization.XmlIgnore]
        private string _name = "";

        [System.Xml.Serialization.XmlIgnore]
        private Steelmadetype _made;

        [System.Xml.Serialization.XmlIgnore]
        private bool _ecc_mode;

        [System.Xml.Serialization.XmlIgnore]
        private bool _ecc_calc;

        [System.Xml.Serialization.XmlIgnore]
        private bool _ecc_crack;

        [System.Xml.Serialization.XmlIgnore]
        private bool _first_order_analysis_U;

        [System.Xml.Serialization.XmlIgnore]
        private bool _first_order_analysis_Sq;

        [System.Xml.Serialization.XmlIgnore]
        private bool _first_order_analysis_Sf;

        [System.Xml.Serialization.XmlIgnore]
        private bool _first_order_analysis_Sc;

        [System.Xml.Serialization.XmlIgnore]
        private int _stage = 1;

        [System.Xml.Serialization.XmlIgnore]
        private string _end_stage = "last_stage";

        public Bar_part_type()
        {
            this._connectivity = new System.Collections.Generic.List<Connectivity_type>();
            this._buckling_data = new System.Collections.Generic.List<Buckling_record>();
            this._stiffness_modifiers = new System.Collections.Generic.List<Bar_stiffness_factor_record>();
            this._any = new System.Collections.Generic.List<System.Xml.XmlElement>();
            this._anyAttribute = new System.Collections.Generic.List<System.Xml.XmlAttribute>();
        }

        private double _GetRotation()
        {
            if (this.Curve.Type == Edgetype.Line)
            {
                Point_type_3d head = this.Curve.Heading();
                Point_type_3d normalVector = head.GetSimpleNormalVector();

                if (Geometry.Statics.EqualByAngle(normalVector, this.Localy))
                    return 0;

                QuadraticMatrix3 matrix =
                    QuadraticMatrix3.GetSystemByXZ(normalVector, head);

                Point_type_3d normalVectorXZ = matrix * normalVector;
                Point_type_3d ySymbolXZ = matrix * this.Localy;

                return Geometry.Calculation.ReverseClockwiseAngle((Point_type_2d)normalVectorXZ,
                                                                  (Point_type_2d)ySymbolXZ);
            }
            else if (this.Curve.Type == Edgetype.Arc ||
                     this.Curve.Type == Edgetype.Circle)
            {
                Point_type_3d y = ArcDefaultY(this.Curve);
                Point_type_3d z;
                if (this.Curve.Normal == null)
                {
                    z = (this.Curve.Point[2] - this.Curve.Point[0]).Normalized();
                }
                else
                {
                    z = this.Curve.Normal % y;
                }

                Point_type_3d head = this.Curve.Heading(); ;

                if (Geometry.Statics.EqualByAngle(y, this.Localy))
                    return 0;

                QuadraticMatrix3 matrix =
                    QuadraticMatrix3.GetSystemByXZ(y, z);

                Point_type_3d yXZ = matrix * y;
                Point_type_3d ySymbolXZ = matrix * this.Localy;

                return Geometry.Calculation.ReverseClockwiseAngle((Point_type_2d)yXZ,
                                                                  (Point_type_2d)ySymbolXZ);
            }
            else
                return 0;
        }

        public double GetRotation()
        {
            double result = this._GetRotation();
            if (result < -Math.PI)
                result = result + Math.PI * 2;
            else if (result > Math.PI)
                result = result - Math.PI * 2;
            return result;
        }

        private Point_type_3d ArcDefaultY(Edge_type edge)
        {
            if (edge.Normal == null)
            {
                return ((edge.Point[1] -
                         (edge.Point[0] + edge.Point[2]) / 2)).Normalized();
            }
            else
            {
                return this.Curve.X_axis.Rotated(edge.Normal,
                    this.Curve.Type == Edgetype.Arc ? (double)this.Curve.End_angle / 2 : Math.PI);
            }
        }

        [System.Xml.Serialization.XmlElementAttribute("curve")]
        public Edge_type Curve { get; set; }

        [System.Xml.Serialization.XmlElementAttribute("local-y")]
        public Point_type_3d Localy { get; set; }

        [System.Xml.Serialization.XmlElementAttribute("connectivity")]
        public System.Collections.Generic.List<Connectivity_type> Connectivity
        {
            get
            {
                return this._connectivity;
            }
            set
            {
                this._connectivity = value;
            }
        }

        [System.Xml.Serialization.XmlIgnore()]
        public bool ConnectivitySpecified
        {
            get
            {
                return ((this.Connectivity != null) 
                            && (0 != this.Connectivity.Count));
            }
        }

        [System.Xml.Serialization.XmlElementAttribute("eccentricity")]
        public Eccentricity_type Eccentricity { get; set; }

        [System.Xml.Serialization.XmlArrayAttribute("buckling_data")]
        [System.Xml.Serialization.XmlArrayItemAttribute("buckling_length", Namespace="urn:pribedex")]
        public System.Collections.Generic.List<Buckling_record> Buckling_data
        {
            get
            {
                return this._buckling_data;
            }
            set
            {
                this._buckling_data = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnore()]
        public bool Buckling_dataSpecified
        {
            get
            {
                return ((this.Buckling_data != null) 
                            && (0 != this.Buckling_data.Count));
            }
        }

        [System.Xml.Serialization.XmlElementAttribute("camber_simulation")]
        public Camber_type_2d Camber_simulation { get; set; }

        [System.Xml.Serialization.XmlArrayAttribute("stiffness_modifiers")]
        [System.Xml.Serialization.XmlArrayItemAttribute("factors", Namespace="urn:pribedex")]
        public System.Collections.Generic.List<Bar_stiffness_factor_record> Stiffness_modifiers
        {
            get
            {
                return this._stiffness_modifiers;
            }
            set
            {
                this._stiffness_modifiers = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnore()]
        public bool Stiffness_modifiersSpecified
        {
            get
            {
                return ((this.Stiffness_modifiers != null) 
                            && (0 != this.Stiffness_modifiers.Count));
            }
        }

        [System.Xml.Serialization.XmlElementAttribute("colouring")]
        public Entity_color Colouring { get; set; }

        [System.Xml.Serialization.XmlElementAttribute("end")]
        public Empty_type End { get; set; }

        [System.Xml.Serialization.XmlAnyElementAttribute()]
        public System.Collections.Generic.List<System.Xml.XmlElement> Any
        {
            get
            {
                return this._any;
            }
            set
            {
                this._any = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnore()]
        public bool AnySpecified
        {
            get
            {
                return ((this.Any != null) 
                            && (0 != this.Any.Count));
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute("guid")]
        public string Guid { get; set; }

        [System.Xml.Serialization.XmlAttributeAttribute("last_change", DataType="dateTime")]
        public System.DateTime Last_change { get; set; }

        [System.Xml.Serialization.XmlAttributeAttribute("action")]
        public Modification_type Action { get; set; }

        [System.ComponentModel.DefaultValueAttribute("-1")]
        [System.Xml.Serialization.XmlAttributeAttribute("hash_order_id")]
        public string Hash_order_id
        {
            get
            {
                return this._hash_order_id;
            }
            set
            {
                this._hash_order_id = value;
            }
        }

        [System.ComponentModel.DefaultValueAttribute("")]
        [System.Xml.Serialization.XmlAttributeAttribute("name")]
        public string Name
        {
            get
            {
                return this._name;
            }
            set
            {
                this._name = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute("complex_material")]
        public string Complex_material { get; set; }

        [System.Xml.Serialization.XmlAttributeAttribute("complex_section")]
        public string Complex_section { get; set; }

        [System.Xml.Serialization.XmlAttributeAttribute("complex_composite")]
        public string Complex_composite { get; set; }

        [System.ComponentModel.DefaultValueAttribute(Steelmadetype.Rolled)]
        [System.Xml.Serialization.XmlAttributeAttribute("made")]
        public Steelmadetype Made
        {
            get
            {
                return this._made;
            }
            set
            {
                this._made = value;
            }
        }

        [System.ComponentModel.DefaultValueAttribute(false)]
        [System.Xml.Serialization.XmlAttributeAttribute("ecc_mode")]
        public bool Ecc_mode
        {
            get
            {
                return this._ecc_mode;
            }
            set
            {
                this._ecc_mode = value;
            }
        }

        [System.ComponentModel.DefaultValueAttribute(false)]
        [System.Xml.Serialization.XmlAttributeAttribute("ecc_calc")]
        public bool Ecc_calc
        {
            get
            {
                return this._ecc_calc;
            }
            set
            {
                this._ecc_calc = value;
            }
        }

        [System.ComponentModel.DefaultValueAttribute(false)]
        [System.Xml.Serialization.XmlAttributeAttribute("ecc_crack")]
        public bool Ecc_crack
        {
            get
            {
                return this._ecc_crack;
            }
            set
            {
                this._ecc_crack = value;
            }
        }

        [System.ComponentModel.DefaultValueAttribute(false)]
        [System.Xml.Serialization.XmlAttributeAttribute("first_order_analysis_U")]
        public bool First_order_analysis_U
        {
            get
            {
                return this._first_order_analysis_U;
            }
            set
            {
                this._first_order_analysis_U = value;
            }
        }

        [System.ComponentModel.DefaultValueAttribute(false)]
        [System.Xml.Serialization.XmlAttributeAttribute("first_order_analysis_Sq")]
        public bool First_order_analysis_Sq
        {
            get
            {
                return this._first_order_analysis_Sq;
            }
            set
            {
                this._first_order_analysis_Sq = value;
            }
        }

        [System.ComponentModel.DefaultValueAttribute(false)]
        [System.Xml.Serialization.XmlAttributeAttribute("first_order_analysis_Sf")]
        public bool First_order_analysis_Sf
        {
            get
            {
                return this._first_order_analysis_Sf;
            }
            set
            {
                this._first_order_analysis_Sf = value;
            }
        }

        [System.ComponentModel.DefaultValueAttribute(false)]
        [System.Xml.Serialization.XmlAttributeAttribute("first_order_analysis_Sc")]
        public bool First_order_analysis_Sc
        {
            get
            {
                return this._first_order_analysis_Sc;
            }
            set
            {
                this._first_order_analysis_Sc = value;
            }
        }

        [System.ComponentModel.DefaultValueAttribute(1)]
        [System.Xml.Serialization.XmlAttributeAttribute("stage")]
        public int Stage
        {
            get
            {
                return this._stage;
            }
            set
            {
                this._stage = value;
            }
        }

        [System.ComponentModel.DefaultValueAttribute("last_stage")]
        [System.Xml.Serialization.XmlAttributeAttribute("end_stage")]
        public string End_stage
        {
            get
            {
                return this._end_stage;
            }
            set
            {
                this._end_stage = value;
            }
        }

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

        [System.Xml.Serialization.XmlIgnore()]
        public bool AnyAttributeSpecified
        {
            get
            {
                return ((this.AnyAttribute != null) 
                            && (0 != this.AnyAttribute.Count));
            }
        }
    }
}

#pragma warning restore 1591
