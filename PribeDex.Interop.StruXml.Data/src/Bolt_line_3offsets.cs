namespace PribeDex.Interop.StruXml.Data
{
    using System.Xml.Serialization;

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.6.1067.0")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:pribedex", TypeName = "bolt_line_3offsets")]
    [System.Xml.Serialization.XmlRootAttribute("bolt_line_3offsets", Namespace="urn:pribedex", IsNullable=false)]
    public enum Bolt_line_3offsets {
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("top_flange")]
        Top_flange,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("bottom_flange")]
        Bottom_flange,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("bottom_haunch")]
        Bottom_haunch,
    }
}
