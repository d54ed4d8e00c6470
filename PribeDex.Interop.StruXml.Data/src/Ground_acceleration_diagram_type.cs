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
    [System.Xml.Serialization.XmlTypeAttribute("ground_acceleration_diagram_type", Namespace="urn:pribedex")]
    
    public partial class Ground_acceleration_diagram_type
    {
        [System.Xml.Serialization.XmlIgnore()]
        private List<Time_history_diagram_record> _record = new List<Time_history_diagram_record>();

        [System.Xml.Serialization.XmlIgnore()]
        private List<System.Xml.XmlAttribute> _anyAttribute = new List<System.Xml.XmlAttribute>();

        [System.Xml.Serialization.XmlAttributeAttribute("name")]
        public string Name {get; set;}

        [System.Xml.Serialization.XmlAttributeAttribute("direction")]
        public Direction_2d_type Direction {get; set;}

        [System.Xml.Serialization.XmlElementAttribute("record")]
        public List<Time_history_diagram_record> Record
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

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool RecordSpecified
        {
            get
            {
                return this.Record != null && this.Record.Count > 0;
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
