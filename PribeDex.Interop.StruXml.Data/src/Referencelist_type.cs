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
    [System.Xml.Serialization.XmlTypeAttribute("referencelist_type", Namespace="urn:pribedex")]
    public class Referencelist_type {
        
        [System.Xml.Serialization.XmlIgnore()]
        private List<Reference_type> _ref;
        
        [System.Xml.Serialization.XmlIgnore()]
        private List<XmlAttribute> _anyAttribute;
        
        [System.Xml.Serialization.XmlElementAttribute("ref")]
        public List<Reference_type> Ref {
            get {
                return this._ref;
            }
            set {
                this._ref = value;
            }
        }

        public Referencelist_type() {
            this._ref = new List<Reference_type>();
            this._anyAttribute = new List<XmlAttribute>();
        }
        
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
