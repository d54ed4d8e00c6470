namespace PribeDex.Interop.StruXml.Data {
    using System.Diagnostics;
    using System.Xml.Serialization;
    using System;
    using System.Collections.Generic;

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("XmlSchemaClassGenerator", "2.1.1162.0")]
    [Serializable()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute("point_type_1d", Namespace="urn:pribedex")]
    [XmlInclude(typeof(Point_type_2d))]
    [XmlInclude(typeof(Point_type_3d))]
    [XmlInclude(typeof(Location_value))]
    [XmlInclude(typeof(Topbottom_value))]
    [DebuggerDisplay("{DebuggerDisplay, nq}")]
    public class Point_type_1d {
        public Point_type_1d ( double x ) {
            this.X = x;
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string DebuggerDisplay {
            get { return string.Format("X = {0}", Math.Round(X,3)); }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute("x")]
        public double X {
            get;
            set;
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        private List<System.Xml.XmlAttribute> _anyAttribute;

        [System.Xml.Serialization.XmlAnyAttributeAttribute()]
		public List<System.Xml.XmlAttribute> AnyAttribute {
            get {
                return _anyAttribute;
            }
            set {
                _anyAttribute = value;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool AnyAttributeSpecified {
            get {
                return AnyAttribute != null && AnyAttribute.Count > 0;
            }
        }

        public Point_type_1d() : base() {
            this._anyAttribute = new List<System.Xml.XmlAttribute>();
        }
    }
}
