namespace PribeDex.Interop.StruXml.Data {
    using System.Xml.Serialization;
    using System.Collections.Generic;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("XmlSchemaClassGenerator", "2.1.1162.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute("DatabasePtc_strand_types", Namespace="urn:pribedex", AnonymousType=true)]
    public class DatabasePtc_strand_types {
        
        private List<PribeDex.Interop.StruXml.Data.Ptc_strand_lib_type> _predefined_type;
        
        [System.Xml.Serialization.XmlElementAttribute("predefined_type")]
        public List<PribeDex.Interop.StruXml.Data.Ptc_strand_lib_type> Predefined_type {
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
        public DatabasePtc_strand_types() {
            this._predefined_type = new List<PribeDex.Interop.StruXml.Data.Ptc_strand_lib_type>();
        }
    }
}
