using System.Xml.Serialization;

namespace PribeDex.Interop.StruXml.Data {
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("XmlSchemaClassGenerator", "2.1.1162.0")]
    [System.Xml.Serialization.XmlTypeAttribute("foundationsystems_type", Namespace="urn:pribedex")]
    [System.SerializableAttribute()]
    public enum Foundationsystems_type {
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("simple")]
        Simple,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("surface_support_group")]
        Surface_support_group,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("from_soil")]
        From_soil,
    }
}
