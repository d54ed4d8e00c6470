using System.Xml.Serialization;

namespace PribeDex.Interop.StruXml.Data {
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("XmlSchemaClassGenerator", "2.1.1162.0")]
    [System.Xml.Serialization.XmlTypeAttribute("beamtype", Namespace="urn:pribedex")]
    [System.SerializableAttribute()]
    public enum Beamtype {
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("beam")]
        Beam,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("column")]
        Column,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("truss")]
        Truss,
    }
}
