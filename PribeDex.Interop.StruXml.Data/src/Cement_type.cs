using System.Xml.Serialization;

namespace PribeDex.Interop.StruXml.Data {
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("XmlSchemaClassGenerator", "2.1.1162.0")]
    [System.Xml.Serialization.XmlTypeAttribute("cement_type", Namespace="urn:pribedex")]
    [System.SerializableAttribute()]
    public enum Cement_type {
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("")]
        Empty,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("Class N")]
        Class_N,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("Class R")]
        Class_R,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("Class S")]
        Class_S,
    }
}
