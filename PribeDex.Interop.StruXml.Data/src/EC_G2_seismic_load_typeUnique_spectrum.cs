namespace PribeDex.Interop.StruXml.Data
{
    using System.ComponentModel;
    using System.Xml.Serialization;
    using System.Xml;
    using System;
    using System.Diagnostics;

    [System.CodeDom.Compiler.GeneratedCodeAttribute("XmlSchemaClassGenerator", "2.1.1162.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute("EC_G2_seismic_load_typeUnique_spectrum", Namespace="urn:pribedex", AnonymousType = true)]
    
    public partial class EC_G2_seismic_load_typeUnique_spectrum
    {
        [System.Xml.Serialization.XmlElementAttribute("horizontal")]
        public EC_G2_unique_spectra_type Horizontal {get; set;}

        [System.Xml.Serialization.XmlElementAttribute("vertical")]
        public EC_G2_unique_spectra_type Vertical {get; set;}
    }
}
