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
    [System.Xml.Serialization.XmlTypeAttribute("entity_color", Namespace="urn:pribedex")]
    public class Entity_color {
        
        [System.Xml.Serialization.XmlIgnore()]
        private List<XmlAttribute> _anyAttribute;
        
        [System.Xml.Serialization.XmlAttributeAttribute("tone")]
        public string Tone { get; set; }
        
        [System.Xml.Serialization.XmlAttributeAttribute("penwidth")]
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Never)]
        public double PenwidthValue { get; set; }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Never)]
        public bool PenwidthValueSpecified { get; set; }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public double? Penwidth
        {
            get
            {
                return this.PenwidthValueSpecified ? (double?)this.PenwidthValue : null;
            }
            set
            {
                this.PenwidthValue = value ?? 0;
                this.PenwidthValueSpecified = value != null;
            }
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

        public Entity_color() {
            this._anyAttribute = new List<XmlAttribute>();
        }
    }
}

#pragma warning restore 1591
