using System.Xml.Serialization;

namespace PribeDex.Interop.StruXml.Data {
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("XmlSchemaClassGenerator", "2.1.1162.0")]
    [System.Xml.Serialization.XmlTypeAttribute("fillmode_type", Namespace="urn:pribedex")]
    [System.SerializableAttribute()]
    public enum Fillmode_type {
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("auto_fill")]
        Auto_fill,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("colour")]
        Colour,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("no_fill")]
        No_fill,
    }
}
