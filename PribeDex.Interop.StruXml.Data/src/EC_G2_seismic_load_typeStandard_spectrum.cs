namespace PribeDex.Interop.StruXml.Data
{
    using System.Xml.Serialization;
    using System.Collections.Generic;
    using System.Xml;
    using System;
    using System.Diagnostics;

    [System.CodeDom.Compiler.GeneratedCodeAttribute("XmlSchemaClassGenerator", "2.1.1162.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute("EC_G2_seismic_load_typeStandard_spectrum", Namespace="urn:pribedex", AnonymousType = true)]
    
    public partial class EC_G2_seismic_load_typeStandard_spectrum
    {
        [System.Xml.Serialization.XmlElementAttribute("horizontal")]
        public EC_G2_horizontal_spectra_type Horizontal {get; set;}

        [System.Xml.Serialization.XmlElementAttribute("vertical")]
        public EC_G2_vertical_spectra_type Vertical {get; set;}
        
        [System.Xml.Serialization.XmlIgnore()]
        private List<System.Xml.XmlAttribute> _anyAttribute = new List<System.Xml.XmlAttribute>();

        [System.Xml.Serialization.XmlAnyAttributeAttribute()]
        public List<System.Xml.XmlAttribute> AnyAttribute
        {
            get
            {
                return this._anyAttribute;
            }
            set
            {
                this._anyAttribute = value;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool AnyAttributeSpecified
        {
            get
            {
                return this.AnyAttribute != null && this.AnyAttribute.Count > 0;
            }
        }
    }
}
