using System.Xml.Serialization;

namespace PribeDex.Interop.StruXml.Data {
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("XmlSchemaClassGenerator", "2.1.1162.0")]
    [System.Xml.Serialization.XmlTypeAttribute("halign_type", Namespace="urn:pribedex")]
    [System.SerializableAttribute()]
    public enum Halign_type {
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("centered")]
        Centered,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("1st_ext_line")]
        Item1st_ext_line,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("2nd_ext_line")]
        Item2nd_ext_line,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("under_1st_ext_line")]
        Under_1st_ext_line,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("over_2nd_ext_line")]
        Over_2nd_ext_line,
    }
}
