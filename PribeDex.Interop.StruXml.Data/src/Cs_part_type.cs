using System.Xml.Serialization;

namespace PribeDex.Interop.StruXml.Data {
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("XmlSchemaClassGenerator", "2.1.1162.0")]
    [System.Xml.Serialization.XmlTypeAttribute("cs_part_type", Namespace="urn:pribedex")]
    [System.SerializableAttribute()]
    public enum Cs_part_type {
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("only_in_this_stage")]
        Only_in_this_stage,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("from_this_stage_on")]
        From_this_stage_on,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("shifted_from_first_stage")]
        Shifted_from_first_stage,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("only_stage_activated_elem")]
        Only_stage_activated_elem,
    }
}
