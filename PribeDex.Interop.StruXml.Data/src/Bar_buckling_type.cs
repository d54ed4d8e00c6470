using System.Xml.Serialization;

namespace PribeDex.Interop.StruXml.Data {
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("XmlSchemaClassGenerator", "2.1.1162.0")]
    [System.Xml.Serialization.XmlTypeAttribute("bar_buckling_type", Namespace="urn:pribedex")]
    [System.SerializableAttribute()]
    public enum Bar_buckling_type {
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("flexural_weak")]
        Flexural_weak,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("flexural_stiff")]
        Flexural_stiff,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("pressured_flange")]
        Pressured_flange,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("lateral_torsional")]
        Lateral_torsional,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("pressured_bottom_flange")]
        Pressured_bottom_flange,
    }
}
