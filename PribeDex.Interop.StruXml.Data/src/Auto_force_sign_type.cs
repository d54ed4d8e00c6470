using System.Xml.Serialization;

namespace PribeDex.Interop.StruXml.Data {
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("XmlSchemaClassGenerator", "2.1.1162.0")]
    [System.Xml.Serialization.XmlTypeAttribute("auto_force_sign_type", Namespace="urn:pribedex")]
    [System.SerializableAttribute()]
    public enum Auto_force_sign_type {
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("plus")]
        Plus,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("minus")]
        Minus,
    }
}
