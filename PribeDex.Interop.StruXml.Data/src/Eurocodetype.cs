using System.Xml.Serialization;

namespace PribeDex.Interop.StruXml.Data {
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("XmlSchemaClassGenerator", "2.1.1162.0")]
    [System.Xml.Serialization.XmlTypeAttribute("eurocodetype", Namespace="urn:pribedex")]
    [System.SerializableAttribute()]
    public enum Eurocodetype {
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("common")]
        Common,
        
        /// <remarks/>
        H,
        
        /// <remarks/>
        RO,
        
        /// <remarks/>
        DK,
        
        /// <remarks/>
        S,
        
        /// <remarks/>
        N,
        
        /// <remarks/>
        FIN,
        
        /// <remarks/>
        GB,
        
        /// <remarks/>
        D,
        
        /// <remarks/>
        PL,
        
        /// <remarks/>
        TR,
        
        /// <remarks/>
        EST,
        
        /// <remarks/>
        LV,
        
        /// <remarks/>
        NL,
        
        /// <remarks/>
        B,
        
        /// <remarks/>
        E,

        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("n/a")]
        Na,
    }
}
