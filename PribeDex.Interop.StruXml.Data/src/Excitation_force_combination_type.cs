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
    [System.Xml.Serialization.XmlTypeAttribute("excitation_force_combination_type", Namespace="urn:pribedex")]
    
    public partial class Excitation_force_combination_type
    {
        [System.Xml.Serialization.XmlIgnore()]
        private List<Excitation_force_lcase_record> _record = new List<Excitation_force_lcase_record>();

        [System.Xml.Serialization.XmlIgnore()]
        private List<System.Xml.XmlAttribute> _anyAttribute = new List<System.Xml.XmlAttribute>();

        [System.Xml.Serialization.XmlAttributeAttribute("name")]
        public string Name {get; set;}

        [System.Xml.Serialization.XmlAttributeAttribute("dt")]
        public double Dt {get; set;}

        [System.Xml.Serialization.XmlElementAttribute("record")]
        public List<Excitation_force_lcase_record> Record
        {
            get
            {
                return this._record;
            }
            set
            {
                this._record = value;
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
