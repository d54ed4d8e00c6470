using System;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using System.Xml.Serialization;

using System.Xml;

namespace PribeDex.Interop.StruXml.Data
{
	
	[GeneratedCode("XmlSchemaClassGenerator", "2.1.1162.0")]
	[DesignerCategory("code")]
	[DebuggerStepThrough]
	[Serializable]
	[XmlType("composite_data", Namespace="urn:pribedex")]
	public class Composite_data
	{
		[XmlElement("part")]
        public List<Composite_part_type> Part
        {
            get
            {
                return this._part;
            }
            set
            {
                this._part = value;
            }
        }

        public string GetName
        {
            get
            {
                return Property.First(x => x.Name == Composite_prop_name.Name).Value;
            }
        }

        [XmlElement("property")]
        public List<Composite_prop_type> Property
        {
            get
            {
                return this._property;
            }
            set
            {
                this._property = value;
            }
        }

        [XmlIgnore]
        public bool PropertySpecified
        {
            get
            {
                return this.Property != null && this.Property.Count != 0;
            }
        }

        [XmlAttribute("type")]
        public Composite_type Type { get; set; }

        [XmlAttribute("guid")]
        public string Guid { get; set; }

        [XmlAttribute("last_change", DataType="dateTime")]
        public DateTime Last_change { get; set; }

        [XmlAttribute("action")]
        public Modification_type Action { get; set; }
		
		[XmlIgnore]
        private string _hash_order_id = "-1";
		
		[DefaultValue("-1")]
        [XmlAttribute("hash_order_id")]
        public string Hash_order_id
        {
            get
            {
                return this._hash_order_id;
            }
            set
            {
                this._hash_order_id = value;
            }
        }
		
		[XmlAnyAttribute]
        public List<XmlAttribute> AnyAttribute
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

        [XmlIgnore]
        public bool AnyAttributeSpecified
        {
            get
            {
                return this.AnyAttribute != null && this.AnyAttribute.Count != 0;
            }
        }
		
		
		[XmlIgnore]
        private List<Composite_part_type> _part;

        [XmlIgnore]
        private List<Composite_prop_type> _property;

        [XmlIgnore]
        private List<XmlAttribute> _anyAttribute;

		#region Constructors

        public Composite_data()
        {
            this._part = new List<Composite_part_type>();
            this._property = new List<Composite_prop_type>();
            this._anyAttribute = new List<XmlAttribute>();
        }

        #endregion
    }
}
