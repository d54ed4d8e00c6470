namespace PribeDex.Interop.StruXml.Data
{
    using System.Xml.Serialization;

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.6.1067.0")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:pribedex", TypeName = "horizontal_welds")]
    [System.Xml.Serialization.XmlRootAttribute("horizontal_welds", Namespace="urn:pribedex", IsNullable=false)]
    public enum Horizontal_welds {
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("bottom")]
        Bottom,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("bottom_and_top")]
        Bottom_and_top,
    }
}
