using System.Xml.Serialization;

namespace PribeDex.Interop.StruXml.Data {
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("XmlSchemaClassGenerator", "2.1.1162.0")]
    [System.Xml.Serialization.XmlTypeAttribute("auto_force_type_type", Namespace="urn:pribedex")]
    [System.SerializableAttribute()]
    public enum Auto_force_type_type {
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("snow")]
        Snow,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("wind")]
        Wind,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("deviation")]
        Deviation,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("notional")]
        Notional,
    }
}
