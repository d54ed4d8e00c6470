using System.Xml.Serialization;

namespace PribeDex.Interop.StruXml.Data {
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("XmlSchemaClassGenerator", "2.1.1162.0")]
    [System.Xml.Serialization.XmlTypeAttribute("lc_pile_type", Namespace="urn:pribedex")]
    [System.SerializableAttribute()]
    public enum Lc_pile_type {
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("ldcase_pile")]
        Ldcase_pile,
    }
}
