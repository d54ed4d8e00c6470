namespace PribeDex.Interop.StruXml.Data {
    using System.Xml.Serialization;
    using System.Collections.Generic;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("XmlSchemaClassGenerator", "2.1.1162.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute("DatabaseSurface_support_types", Namespace="urn:pribedex", AnonymousType=true)]
    public class DatabaseSurface_support_types {
        
        private List<PribeDex.Interop.StruXml.Data.Rigidity_datalib_type1> _predefined_type;
        
        [System.Xml.Serialization.XmlElementAttribute("predefined_type")]
        public List<PribeDex.Interop.StruXml.Data.Rigidity_datalib_type1> Predefined_type {
            get {
                return this._predefined_type;
            }
            set {
                this._predefined_type = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnore()]
        public bool Predefined_typeSpecified {
            get {
                if((this.Predefined_type == null)) {
                    return false;
                }
                return (0 != this.Predefined_type.Count);
            }
        }
        public DatabaseSurface_support_types() {
            this._predefined_type = new List<PribeDex.Interop.StruXml.Data.Rigidity_datalib_type1>();
        }
    }
}
