using System.Xml.Serialization;

namespace PribeDex.Interop.StruXml.Data {
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("XmlSchemaClassGenerator", "2.1.1162.0")]
    [System.Xml.Serialization.XmlTypeAttribute("last_stage_value", Namespace="urn:pribedex")]
    [System.SerializableAttribute()]
    public enum Last_stage_value {
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("last_stage")]
        Last_stage,
    }
}
