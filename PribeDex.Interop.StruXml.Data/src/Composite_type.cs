using System.Xml.Serialization;

namespace PribeDex.Interop.StruXml.Data {
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("XmlSchemaClassGenerator", "2.1.1162.0")]
    [System.Xml.Serialization.XmlTypeAttribute("composite_type", Namespace="urn:pribedex")]
    [System.SerializableAttribute()]
    public enum Composite_type {
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("beam_a")]
        Beam_a,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("beam_b")]
        Beam_b,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("beam_p")]
        Beam_p,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("column_a")]
        Column_a,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("column_c")]
        Column_c,

        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("column_d")]
        Column_d,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("column_e")]
        Column_e,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("column_f")]
        Column_f,

        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("column_g")]
        Column_g,
    }
}
