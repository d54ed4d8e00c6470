using System.Xml.Serialization;

namespace PribeDex.Interop.StruXml.Data {
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("XmlSchemaClassGenerator", "2.1.1162.0")]
    [System.Xml.Serialization.XmlTypeAttribute("force_load_type", Namespace="urn:pribedex")]
    [System.SerializableAttribute()]
    public enum Force_load_type {
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("force")]
        Force,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("moment")]
        Moment,
    }
}
