namespace PribeDex.Interop.StruXml.Data {
    using System.Xml;
    using System.Xml.Serialization;
    using System.Collections.Generic;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("XmlSchemaClassGenerator", "2.1.1162.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute("DatabaseUser_defined_views", Namespace="urn:pribedex", AnonymousType=true)]
    public class DatabaseUser_defined_views {
        
        private List<PribeDex.Interop.StruXml.Data.View_type> _view;
        
        private bool _physical_view;
        
        private PribeDex.Interop.StruXml.Data.Displaymodes _display_mode;
        
        private List<System.Xml.XmlAttribute> _anyAttribute;
        
        [System.Xml.Serialization.XmlElementAttribute("view")]
        public List<PribeDex.Interop.StruXml.Data.View_type> View {
            get {
                return this._view;
            }
            set {
                this._view = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute("actual_view")]
        public string Actual_view {
            get;
            set;
        }
        
        [System.ComponentModel.DefaultValueAttribute(false)]
        [System.Xml.Serialization.XmlAttributeAttribute("physical_view")]
        public bool Physical_view {
            get {
                return this._physical_view;
            }
            set {
                this._physical_view = value;
            }
        }
        
        [System.ComponentModel.DefaultValueAttribute(PribeDex.Interop.StruXml.Data.Displaymodes.Wireframe)]
        [System.Xml.Serialization.XmlAttributeAttribute("display_mode")]
        public PribeDex.Interop.StruXml.Data.Displaymodes Display_mode {
            get {
                return this._display_mode;
            }
            set {
                this._display_mode = value;
            }
        }
        
        [System.Xml.Serialization.XmlAnyAttributeAttribute()]
        public List<System.Xml.XmlAttribute> AnyAttribute {
            get {
                return this._anyAttribute;
            }
            set {
                this._anyAttribute = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnore()]
        public bool AnyAttributeSpecified {
            get {
                if((this.AnyAttribute == null)) {
                    return false;
                }
                return (0 != this.AnyAttribute.Count);
            }
        }
        public DatabaseUser_defined_views() {
            this._view = new List<PribeDex.Interop.StruXml.Data.View_type>();
            this._anyAttribute = new List<System.Xml.XmlAttribute>();
        }
    }
}
