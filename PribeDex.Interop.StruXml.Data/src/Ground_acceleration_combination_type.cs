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
    [System.Xml.Serialization.XmlTypeAttribute("ground_acceleration_combination_type", Namespace="urn:pribedex")]
    
    public partial class Ground_acceleration_combination_type
    {
        [System.Xml.Serialization.XmlElementAttribute("direction_x")]
        public Ground_acceleration_direction_record Direction_x {get; set;}

        [System.Xml.Serialization.XmlElementAttribute("direction_y")]
        public Ground_acceleration_direction_record Direction_y {get; set;}

        [System.Xml.Serialization.XmlElementAttribute("direction_z")]
        public Ground_acceleration_direction_record Direction_z {get; set;}

        [System.Xml.Serialization.XmlAttributeAttribute("name")]
        public string Name {get; set;}

        [System.Xml.Serialization.XmlAttributeAttribute("dt")]
        public double Dt {get; set;}
        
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
