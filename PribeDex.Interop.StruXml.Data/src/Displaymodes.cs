using System.Xml.Serialization;

namespace PribeDex.Interop.StruXml.Data {
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("XmlSchemaClassGenerator", "2.1.1162.0")]
    [System.Xml.Serialization.XmlTypeAttribute("displaymodes", Namespace="urn:pribedex")]
    [System.SerializableAttribute()]
    public enum Displaymodes {
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("wireframe")]
        Wireframe,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("hidden_line")]
        Hidden_line,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("shade")]
        Shade,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("shade_with_edges")]
        Shade_with_edges,
    }
}
