using System.Xml.Serialization;

namespace PribeDex.Interop.StruXml.Data {
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("XmlSchemaClassGenerator", "2.1.1162.0")]
    [System.Xml.Serialization.XmlTypeAttribute("ldgroup_direction_type", Namespace="urn:pribedex")]
    [System.SerializableAttribute()]
    public enum Ldgroup_direction_type {
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("non_directional")]
        Non_directional,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("x+")]
        X,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("x-")]
        X1,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("y+")]
        Y,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("y-")]
        Y1,
    }
}
