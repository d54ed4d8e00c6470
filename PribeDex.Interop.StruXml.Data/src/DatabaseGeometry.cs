namespace PribeDex.Interop.StruXml.Data {
    using System.Xml.Serialization;
    using System.Collections.Generic;

    [System.CodeDom.Compiler.GeneratedCodeAttribute("XmlSchemaClassGenerator", "2.1.1162.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute("DatabaseGeometry", Namespace="urn:pribedex", AnonymousType=true)]
    public class DatabaseGeometry {
        
        [System.Xml.Serialization.XmlElementAttribute("curve")]
        public List<Curve_type> Curve
        {
            get
            {
                return this._curve;
            }
            set
            {
                this._curve = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool CurveSpecified
        {
            get
            {
                return this.Curve != null && this.Curve.Count != 0;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        private System.Collections.Generic.List<Curve_type> _curve;
        
        [System.Xml.Serialization.XmlElementAttribute("point")]
        public System.Collections.Generic.List<Point_type> Point {
            get {
                return this._point;
            }
            set {
                this._point = value;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool PointSpecified
        {
            get
            {
                return this.Point != null && this.Point.Count != 0;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        private System.Collections.Generic.List<Point_type> _point;
        
        [System.Xml.Serialization.XmlElementAttribute("region")]
        public System.Collections.Generic.List<Drawing_region_type> Region {
            get {
                return this._region;
            }
            set {
                this._region = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool RegionSpecified
        {
            get
            {
                return this.Region != null && this.Region.Count != 0;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        private System.Collections.Generic.List<Drawing_region_type> _region;
        
        [System.Xml.Serialization.XmlElementAttribute("solid")]
        public System.Collections.Generic.List<Solid_type> Solid {
            get {
                return this._solid;
            }
            set {
                this._solid = value;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool SolidSpecified
        {
            get
            {
                return this.Solid != null && this.Solid.Count != 0;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        private System.Collections.Generic.List<Solid_type> _solid;
        
        [System.Xml.Serialization.XmlElementAttribute("text")]
        public System.Collections.Generic.List<Text_type> Text {
            get {
                return this._text;
            }
            set {
                this._text = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool TextSpecified
        {
            get
            {
                return this.Text != null && this.Text.Count != 0;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        private System.Collections.Generic.List<Text_type> _text;
        
        [System.Xml.Serialization.XmlElementAttribute("linear_dimension")]
        public System.Collections.Generic.List<Dimline_type> Linear_dimension {
            get {
                return this._linear_dimension;
            }
            set {
                this._linear_dimension = value;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool Linear_dimensionSpecified
        {
            get
            {
                return this.Linear_dimension != null && this.Linear_dimension.Count != 0;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        private System.Collections.Generic.List<Dimline_type> _linear_dimension;
        
        [System.Xml.Serialization.XmlElementAttribute("arc_dimension")]
        public System.Collections.Generic.List<Dimarc_type> Arc_dimension {
            get {
                return this._arc_dimension;
            }
            set {
                this._arc_dimension = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool Arc_dimensionSpecified
        {
            get
            {
                return this.Arc_dimension != null && this.Arc_dimension.Count != 0;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        private System.Collections.Generic.List<Dimarc_type> _arc_dimension;
        
        [System.Xml.Serialization.XmlElementAttribute("diameter_dimension")]
        public System.Collections.Generic.List<Dimdiam_type> Diameter_dimension {
            get {
                return this._diameter_dimension;
            }
            set {
                this._diameter_dimension = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool Diameter_dimensionSpecified
        {
            get
            {
                return this.Diameter_dimension != null && this.Diameter_dimension.Count != 0;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        private System.Collections.Generic.List<Dimdiam_type> _diameter_dimension;
        
        [System.Xml.Serialization.XmlElementAttribute("radius_dimension")]
        public System.Collections.Generic.List<Dimradius_type> Radius_dimension {
            get {
                return this._radius_dimension;
            }
            set {
                this._radius_dimension = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool Radius_dimensionSpecified
        {
            get
            {
                return this.Radius_dimension != null && this.Radius_dimension.Count != 0;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        private System.Collections.Generic.List<Dimradius_type> _radius_dimension;
        
        [System.Xml.Serialization.XmlElementAttribute("angle_dimension")]
        public System.Collections.Generic.List<Dimangle_type> Angle_dimension {
            get {
                return this._angle_dimension;
            }
            set {
                this._angle_dimension = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool Angle_dimensionSpecified
        {
            get
            {
                return this.Angle_dimension != null && this.Angle_dimension.Count != 0;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        private System.Collections.Generic.List<Dimangle_type> _angle_dimension;
        
        [System.Xml.Serialization.XmlElementAttribute("level_dimension")]
        public System.Collections.Generic.List<Dimfloor_type> Level_dimension {
            get {
                return this._level_dimension;
            }
            set {
                this._level_dimension = value;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool Level_dimensionSpecified
        {
            get
            {
                return this.Level_dimension != null && this.Level_dimension.Count != 0;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        private System.Collections.Generic.List<Dimfloor_type> _level_dimension;
        
        [System.Xml.Serialization.XmlElementAttribute("line_type")]
        public System.Collections.Generic.List<Linetype_type> Line_type {
            get {
                return this._line_type;
            }
            set {
                this._line_type = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool Line_typeSpecified
        {
            get
            {
                return this.Line_type != null && this.Line_type.Count != 0;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        private System.Collections.Generic.List<Linetype_type> _line_type;
        
        [System.Xml.Serialization.XmlElementAttribute("layer")]
        public System.Collections.Generic.List<Layer_type> Layer {
            get {
                return this._layer;
            }
            set {
                this._layer = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool LayerSpecified
        {
            get
            {
                return this.Layer != null && this.Layer.Count != 0;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        private System.Collections.Generic.List<Layer_type> _layer;
        
        private void Init()
        {
            this.Curve = new System.Collections.Generic.List<Curve_type>();
            this.Region = new System.Collections.Generic.List<Drawing_region_type>();
        }

        public DatabaseGeometry(bool init) : this()
        {
            if (init)
            {
                this.Init();
            }
        }

        public DatabaseGeometry()
        {
            this._curve = new System.Collections.Generic.List<Curve_type>();
            this._point = new System.Collections.Generic.List<Point_type>();
            this._region = new System.Collections.Generic.List<Drawing_region_type>();
            this._solid = new System.Collections.Generic.List<Solid_type>();
            this._text = new System.Collections.Generic.List<Text_type>();
            this._linear_dimension = new System.Collections.Generic.List<Dimline_type>();
            this._arc_dimension = new System.Collections.Generic.List<Dimarc_type>();
            this._diameter_dimension = new System.Collections.Generic.List<Dimdiam_type>();
            this._radius_dimension = new System.Collections.Generic.List<Dimradius_type>();
            this._angle_dimension = new System.Collections.Generic.List<Dimangle_type>();
            this._level_dimension = new System.Collections.Generic.List<Dimfloor_type>();
            this._line_type = new System.Collections.Generic.List<Linetype_type>();
            this._layer = new System.Collections.Generic.List<Layer_type>();
        }
    }
}
