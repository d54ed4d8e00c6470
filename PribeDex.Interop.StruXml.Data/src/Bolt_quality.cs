namespace PribeDex.Interop.StruXml.Data
{
    using System.Xml.Serialization;

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.6.1067.0")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:pribedex", TypeName = "bolt_quality")]
    [System.Xml.Serialization.XmlRootAttribute("bolt_quality", Namespace="urn:pribedex", IsNullable=false)]
    public enum Bolt_quality {
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("4.6")]
        Item46,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("4.8")]
        Item48,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("5.6")]
        Item56,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("5.8")]
        Item58,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("6.8")]
        Item68,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("8.8")]
        Item88,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("10.9")]
        Item109,
    }
}
