using System.Xml.Serialization;

namespace PribeDex.Interop.StruXml.Data {
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("XmlSchemaClassGenerator", "2.1.1162.0")]
    [System.Xml.Serialization.XmlTypeAttribute("composite_prop_name", Namespace="urn:pribedex")]
    [System.SerializableAttribute()]
    public enum Composite_prop_name {
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("b")]
        B,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("b_eff")]
        B_eff,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("bb")]
        Bb,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("bc")]
        Bc,

        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("bf")]
        Bf,

        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("bt")]
        Bt,

        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("cy")]
        Cy,

        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("cz")]
        Cz,

        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("d")]
        D,

        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("d1")]
        D1,

        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("d2")]
        D2,

        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("fill_beam")]
        Fill_beam,

        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("h")]
        H,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("hc")]
        Hc,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("name")]
        Name,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("o1")]
        O1,

        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("o2")]
        O2,

        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("t")]
        T,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("tf")]
        Tf,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("tfb")]
        Tfb,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("tft")]
        Tft,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("th")]
        Th,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("tw")]
        Tw,
    }
}
