namespace PribeDex.Interop.StruXml.Data {
    using System.Xml.Serialization;
    using System.Collections.Generic;
    using System.Xml;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("XmlSchemaClassGenerator", "2.1.1162.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute("drawing_region_type", Namespace="urn:pribedex")]
    public class Drawing_region_type {
        
        [System.Xml.Serialization.XmlElementAttribute("contour")]
        public System.Collections.Generic.List<Contour_type> Contour {
            get {
                return this._contour;
            }
            set {
                this._contour = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        private System.Collections.Generic.List<Contour_type> _contour;
        
        [System.Xml.Serialization.XmlElementAttribute("style")]
        public Style_type Style { get; set; }
        
        [System.Xml.Serialization.XmlAttributeAttribute("guid")]
        public string Guid { get; set; }
        
        [System.Xml.Serialization.XmlAnyAttributeAttribute()]
        public System.Collections.Generic.List<System.Xml.XmlAttribute> AnyAttribute {
            get {
                return this._anyAttribute;
            }
            set {
                this._anyAttribute = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool AnyAttributeSpecified
        {
            get
            {
                return this.AnyAttribute != null && this.AnyAttribute.Count != 0;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        private System.Collections.Generic.List<System.Xml.XmlAttribute> _anyAttribute;
        
        public Drawing_region_type()
        {
            this.Contour = new System.Collections.Generic.List<Contour_type>();
            this._anyAttribute = new System.Collections.Generic.List<System.Xml.XmlAttribute>();
        }

        public Drawing_region_type(List<Contour_type> contour, string guid)
        {
            this.Contour = contour;
            this.Guid = guid;
            this.Style = new Style_type();
        }
    }
}
