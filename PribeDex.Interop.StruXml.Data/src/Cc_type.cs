using System.Xml.Serialization;

namespace PribeDex.Interop.StruXml.Data {
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("XmlSchemaClassGenerator", "2.1.1162.0")]
    [System.Xml.Serialization.XmlTypeAttribute("cc_type", Namespace="urn:pribedex")]
    [System.SerializableAttribute()]
    public enum Cc_type {
        
        /// <remarks/>
        Crisfield,
        
        /// <remarks/>
        Cervera,
        
        /// <remarks/>
        Hinton,
        
        /// <remarks/>
        Prager,
    }
}
