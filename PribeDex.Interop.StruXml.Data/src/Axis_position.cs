using System.Xml.Serialization;

namespace PribeDex.Interop.StruXml.Data {
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("XmlSchemaClassGenerator", "2.1.1162.0")]
    [System.Xml.Serialization.XmlTypeAttribute("axis_position", Namespace="urn:pribedex")]
    [System.SerializableAttribute()]
    public enum Axis_position {
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("start")]
        Start,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("end")]
        End,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("both")]
        Both,
    }
}
