using System.Xml.Serialization;

namespace PribeDex.Interop.StruXml.Data {
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("XmlSchemaClassGenerator", "2.1.1162.0")]
    [System.Xml.Serialization.XmlTypeAttribute("direction_2d_type", Namespace="urn:pribedex")]
    [System.SerializableAttribute()]
    public enum Direction_2d_type {
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("horizontal")]
        Horizontal,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("vertical")]
        Vertical,
    }
}
