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
    [System.Xml.Serialization.XmlTypeAttribute("EC_G2_horizontal_spectra_type", Namespace="urn:pribedex")]
    
    public partial class EC_G2_horizontal_spectra_type
    {
        [System.Xml.Serialization.XmlElementAttribute("amplification_factors")]
        public EC_G2_horizontal_spectra_typeAmplification_factors Amplification_factors {get; set;}

        [System.Xml.Serialization.XmlElementAttribute("site_category")]
        public EC_G2_horizontal_spectra_typeSite_category Site_category {get; set;}

        [System.Xml.Serialization.XmlAttributeAttribute("SalphaRP")]
        public double SalphaRP {get; set;}

        [System.Xml.Serialization.XmlAttributeAttribute("SbetaRP")]
        public double SbetaRP {get; set;}

        [System.Xml.Serialization.XmlAttributeAttribute("FT")]
        public double FT {get; set;}

        [System.Xml.Serialization.XmlAttributeAttribute("FA")]
        public double FA {get; set;}

        [System.Xml.Serialization.XmlAttributeAttribute("Chi")]
        public double Chi {get; set;}

        [System.Xml.Serialization.XmlAttributeAttribute("TA")]
        public double TA {get; set;}

        [System.Xml.Serialization.XmlAttributeAttribute("TD")]
        public double TD {get; set;}

        [System.Xml.Serialization.XmlAttributeAttribute("BetaH")]
        public double BetaH {get; set;}
        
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
