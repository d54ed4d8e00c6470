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
    [System.Xml.Serialization.XmlTypeAttribute("truss_eccentricity_type", Namespace="urn:pribedex")]
    public class Truss_eccentricity_type {
        
        [System.Xml.Serialization.XmlIgnore()]
        private List<Ecc_value_type> _physical;
        
        [System.Xml.Serialization.XmlIgnore()]
        private List<XmlAttribute> _anyAttribute;
        
        [System.Xml.Serialization.XmlElementAttribute("physical")]
        public List<Ecc_value_type> Physical {
            get {
                return this._physical;
            }
            set {
                this._physical = value;
            }
        }

        public Truss_eccentricity_type() {
            this._physical = new List<Ecc_value_type>();
            this._anyAttribute = new List<XmlAttribute>();
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute("use_default_physical_alignment")]
        public bool Use_default_physical_alignment { get; set; }
        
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
    }
}

#pragma warning restore 1591
