using System.Xml.Serialization;

namespace PribeDex.Interop.StruXml.Data {
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("XmlSchemaClassGenerator", "2.1.1162.0")]
    [System.Xml.Serialization.XmlTypeAttribute("ldcombmethod", Namespace="urn:pribedex")]
    [System.SerializableAttribute()]
    public enum Ldcombmethod {
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("")]
        Empty,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("false")]
        False,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("true")]
        True,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("EN 1990 6.4.3(6.10.a, b)")]
        EN_1990_643610a_b,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("EN 1990 6.4.3(6.10)")]
        EN_1990_6Period4Period3LeftParenthesis6Period10RightParenthesis,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("custom")]
        Custom,
    }
}
