namespace PribeDex.Interop.StruXml.Data {
    using System.Xml.Serialization;
    using System;
    using System.Collections.Generic;

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("XmlSchemaClassGenerator", "2.1.1162.0")]
    [Serializable()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute("reference_type", Namespace="urn:pribedex")]
    public class Reference_type {
        public Reference_type DeepCopy() {
            return this.MemberwiseClone() as Reference_type;
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute("guid")]
        public string Guid {
            get;
            set;
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        private List<System.Xml.XmlAttribute> _anyAttribute;

        [System.Xml.Serialization.XmlAnyAttributeAttribute()]
		public List<System.Xml.XmlAttribute> AnyAttribute {
            get {
                return this._anyAttribute;
            }
            set {
                this._anyAttribute = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool AnyAttributeSpecified {
            get {
                return AnyAttribute != null && AnyAttribute.Count > 0;
            }
        }

        public Reference_type() {
            this._anyAttribute = new List<System.Xml.XmlAttribute>();
        }
    }
}
