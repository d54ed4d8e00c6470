using System.Xml.Serialization;

namespace PribeDex.Interop.StruXml.Data {
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("XmlSchemaClassGenerator", "2.1.1162.0")]
    [System.Xml.Serialization.XmlTypeAttribute("edgetype", Namespace="urn:pribedex")]
    [System.SerializableAttribute()]
    public enum Edgetype {
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("line")]
        Line,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("arc")]
        Arc,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("spline")]
        Spline,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("polyline")]
        Polyline,

        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("circle")]
        Circle,
    }
}
