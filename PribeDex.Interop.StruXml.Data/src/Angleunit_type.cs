using System.Xml.Serialization;

namespace PribeDex.Interop.StruXml.Data {
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("XmlSchemaClassGenerator", "2.1.1162.0")]
    [System.Xml.Serialization.XmlTypeAttribute("angleunit_type", Namespace="urn:pribedex")]
    [System.SerializableAttribute()]
    public enum Angleunit_type {
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("degree")]
        Degree,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("rad")]
        Rad,
    }
}
