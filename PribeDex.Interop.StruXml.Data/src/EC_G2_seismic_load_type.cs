namespace PribeDex.Interop.StruXml.Data
{
    using System.ComponentModel;
    using System.Xml.Serialization;
    using System.Collections.Generic;
    using System.Xml;
    using System;
    using System.Diagnostics;

    [System.CodeDom.Compiler.GeneratedCodeAttribute("XmlSchemaClassGenerator", "2.1.1162.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute("EC_G2_seismic_load_type", Namespace="urn:pribedex")]
    
    public partial class EC_G2_seismic_load_type
    {
        [System.Xml.Serialization.XmlElementAttribute("standard_spectrum")]
        public EC_G2_seismic_load_typeStandard_spectrum Standard_spectrum {get; set;}

        [System.Xml.Serialization.XmlElementAttribute("unique_spectrum")]
        public EC_G2_seismic_load_typeUnique_spectrum Unique_spectrum {get; set;}

        [System.Xml.Serialization.XmlIgnore()]
        private List<Bridge_pier_type> _bridge_pier = new List<Bridge_pier_type>();

        [System.Xml.Serialization.XmlIgnore()]
        private List<System.Xml.XmlAttribute> _anyAttribute = new List<System.Xml.XmlAttribute>();

        [System.Xml.Serialization.XmlAttributeAttribute("last_change", DataType="dateTime")]
        public DateTime Last_change {get; set;}

        [System.Xml.Serialization.XmlAttributeAttribute("action")]
        public Modification_type Action {get; set;}

        [System.Xml.Serialization.XmlAttributeAttribute("structure_type")]
        public Seismic_structure_type Structure_type {get; set;}

        [System.Xml.Serialization.XmlAttributeAttribute("xi")]
        public double Xi {get; set;}

        [System.Xml.Serialization.XmlAttributeAttribute("qR")]
        public double QR {get; set;}

        [System.Xml.Serialization.XmlAttributeAttribute("qS")]
        public double QS {get; set;}

        [System.Xml.Serialization.XmlAttributeAttribute("qD")]
        public double QD {get; set;}

        [System.Xml.Serialization.XmlAttributeAttribute("qv")]
        public double Qv {get; set;}

        [System.Xml.Serialization.XmlAttributeAttribute("qdisp")]
        public double Qdisp {get; set;}

        [System.Xml.Serialization.XmlElementAttribute("bridge_pier")]
        public List<Bridge_pier_type> Bridge_pier
        {
            get
            {
                return this._bridge_pier;
            }
            set
            {
                this._bridge_pier = value;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool Bridge_pierSpecified
        {
            get
            {
                return this.Bridge_pier != null && this.Bridge_pier.Count > 0;
            }
        }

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
