using System.Xml.Serialization;

namespace PribeDex.Interop.StruXml.Data {
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("XmlSchemaClassGenerator", "2.1.1162.0")]
    [System.Xml.Serialization.XmlTypeAttribute("lc_ptc_type", Namespace="urn:pribedex")]
    [System.SerializableAttribute()]
    public enum Lc_ptc_type {
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("ptc_t0")]
        Ptc_t0,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("ptc_t8")]
        Ptc_t8,
    }
}
