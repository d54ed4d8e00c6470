using System.Xml.Serialization;

namespace PribeDex.Interop.StruXml.Data {
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("XmlSchemaClassGenerator", "2.1.1162.0")]
    [System.Xml.Serialization.XmlTypeAttribute("ec40_tc_type", Namespace="urn:pribedex")]
    [System.SerializableAttribute()]
    public enum Ec40_tc_type {
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("0.7")]
        Item0Period7,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("1.0")]
        Item1Period0,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("1.6")]
        Item1Period6,
    }
}
