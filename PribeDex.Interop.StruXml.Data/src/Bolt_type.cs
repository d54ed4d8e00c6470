namespace PribeDex.Interop.StruXml.Data
{
    using System.Xml.Serialization;

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.6.1067.0")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:pribedex", TypeName = "bolt_type")]
    [System.Xml.Serialization.XmlRootAttribute("bolt_type", Namespace="urn:pribedex", IsNullable=false)]
    public enum Bolt_type {
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("HR-M12")]
        HRM12,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("HR-M16")]
        HRM16,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("HR-M20")]
        HRM20,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("HR-M22")]
        HRM22,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("HR-M24")]
        HRM24,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("HR-M27")]
        HRM27,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("HR-M30")]
        HRM30,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("HR-M36")]
        HRM36,
    }
}
