using System.Xml.Serialization;

namespace PribeDex.Interop.StruXml.Data {
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("XmlSchemaClassGenerator", "2.1.1162.0")]
    [System.Xml.Serialization.XmlTypeAttribute("arrowtype_type", Namespace="urn:pribedex")]
    [System.SerializableAttribute()]
    public enum Arrowtype_type {
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("open")]
        Open,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("close")]
        Close,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("break")]
        Break,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("fill")]
        Fill,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("circle")]
        Circle,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("dot")]
        Dot,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("tick")]
        Tick,
    }
}
