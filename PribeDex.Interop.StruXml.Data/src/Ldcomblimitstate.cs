using System.Xml.Serialization;

namespace PribeDex.Interop.StruXml.Data {
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("XmlSchemaClassGenerator", "2.1.1162.0")]
    [System.Xml.Serialization.XmlTypeAttribute("ldcomblimitstate", Namespace="urn:pribedex")]
    [System.SerializableAttribute()]
    public enum Ldcomblimitstate {
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("ultimate")]
        Ultimate,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("characteristic")]
        Characteristic,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("accidental")]
        Accidental,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("seismic")]
        Seismic,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("quasi-permanent")]
        Quasipermanent,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("frequent")]
        Frequent,
    }
}
