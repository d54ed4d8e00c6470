using System.Xml.Serialization;

namespace PribeDex.Interop.StruXml.Data {
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("XmlSchemaClassGenerator", "2.1.1162.0")]
    [System.Xml.Serialization.XmlTypeAttribute("lc_final_cs", Namespace="urn:pribedex")]
    [System.SerializableAttribute()]
    public enum Lc_final_cs {
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("final_cs")]
        Final_cs,
    }
}
