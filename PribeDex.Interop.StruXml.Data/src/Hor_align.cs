using System.Xml.Serialization;

namespace PribeDex.Interop.StruXml.Data {
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("XmlSchemaClassGenerator", "2.1.1162.0")]
    [System.Xml.Serialization.XmlTypeAttribute("hor_align", Namespace="urn:pribedex")]
    [System.SerializableAttribute()]
    public enum Hor_align {
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("left")]
        Left,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("center")]
        Center,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("right")]
        Right,
    }
}
