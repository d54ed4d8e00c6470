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
    [System.Xml.Serialization.XmlTypeAttribute("segmentposition_type", Namespace="urn:pribedex")]
    public class Segmentposition_type {
        
        [System.Xml.Serialization.XmlIgnore()]
        private List<XmlAttribute> _anyAttribute;
        
        [System.Xml.Serialization.XmlAttributeAttribute("start")]
        public double Start { get; set; }
        
        [System.Xml.Serialization.XmlAttributeAttribute("end")]
        public double End { get; set; }
        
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

        public Segmentposition_type() {
            this._anyAttribute = new List<XmlAttribute>();
        }
    }
}

#pragma warning restore 1591
