#pragma warning disable 1591

namespace PribeDex.Interop.StruXml.Data {
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Diagnostics;
    using System.Xml;
    using System.Xml.Serialization;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("XmlSchemaClassGenerator", "2.1.1162.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute("rectangle_type", Namespace="urn:pribedex")]
    public class Rectangle_type {
        
        [System.Xml.Serialization.XmlIgnore()]
        private List<XmlAttribute> _anyAttribute;
        
        [System.Xml.Serialization.XmlElementAttribute("base_corner")]
        public Point_type_3d Base_corner { get; set; }
        
        [System.Xml.Serialization.XmlElementAttribute("x_direction")]
        public Point_type_3d X_direction { get; set; }
        
        [System.Xml.Serialization.XmlElementAttribute("y_direction")]
        public Point_type_3d Y_direction { get; set; }
        
        [System.Xml.Serialization.XmlAttributeAttribute("x_size")]
        public double X_size { get; set; }
        
        [System.Xml.Serialization.XmlAttributeAttribute("y_size")]
        public double Y_size { get; set; }
        
        [System.Xml.Serialization.XmlAnyAttributeAttribute()]
        public List<XmlAttribute> AnyAttribute {
            get {
                return this._anyAttribute;
            }
            set {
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

        public Rectangle_type() {
            this._anyAttribute = new List<XmlAttribute>();
        }
    }
}

#pragma warning restore 1591
