using System.Xml.Serialization;

namespace PribeDex.Interop.StruXml.Data {
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("XmlSchemaClassGenerator", "2.1.1162.0")]
    [System.Xml.Serialization.XmlTypeAttribute("eptso_type", Namespace="urn:pribedex")]
    [System.SerializableAttribute()]
    public enum Eptso_type {
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("parabolic")]
        Parabolic,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("constant")]
        Constant,
    }
}
