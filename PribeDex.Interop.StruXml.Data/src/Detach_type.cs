using System.Xml.Serialization;

namespace PribeDex.Interop.StruXml.Data {
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("XmlSchemaClassGenerator", "2.1.1162.0")]
    [System.Xml.Serialization.XmlTypeAttribute("detach_type", Namespace="urn:pribedex")]
    [System.SerializableAttribute()]
    public enum Detach_type {
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("")]
        Empty,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("x_tens")]
        X_tens,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("x_comp")]
        X_comp,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("y_tens")]
        Y_tens,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("y_comp")]
        Y_comp,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("z_tens")]
        Z_tens,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("z_comp")]
        Z_comp,
    }
}
