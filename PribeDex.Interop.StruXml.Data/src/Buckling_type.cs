namespace PribeDex.Interop.StruXml.Data
{
    using System.Xml.Serialization;

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.6.1067.0")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:pribedex", TypeName = "buckling_type")]
    [System.Xml.Serialization.XmlRootAttribute("buckling_type", Namespace="urn:pribedex", IsNullable=false)]
    public enum Buckling_type {
        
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
    }
}
