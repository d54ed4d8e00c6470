using System;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Xml;
using System.Xml.Serialization;
using PribeDex.Interop.StruXml.Data.Geometry;

namespace PribeDex.Interop.StruXml.Data
{
	[GeneratedCode("XmlSchemaClassGenerator", "2.1.1162.0")]
	[DesignerCategory("code")]
	[DebuggerStepThrough]
	[Serializable]
	[XmlType("eccentricity_type", Namespace="urn:pribedex")]
	[DebuggerDisplay("{DebuggerDisplay, nq}")]
	public class Eccentricity_type
	{
		public Eccentricity_type(bool init = false)
	    {
	        if (init)
            {
                this.Physical = new List<Ecc_value_type>() { new Ecc_value_type(Statics.NullVector), new Ecc_value_type(Statics.NullVector) };
                this.Analytical = new List<Ecc_value_type>() { new Ecc_value_type(Statics.NullVector), new Ecc_value_type(Statics.NullVector) };
            }
	    }

		[XmlElement("analytical")]
        public List<Ecc_value_type> Analytical
        {
            get
            {
                return this._analytical;
            }
            set
            {
                this._analytical = value;
            }
        }
		
		[XmlElement("physical")]
        public List<Ecc_value_type> Physical
        {
            get
            {
                return this._physical;
            }
            set
            {
                this._physical = value;
            }
        }

		[XmlAttribute("use_default_physical_alignment")]
        public bool Use_default_physical_alignment { get; set; }
		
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
        private List<Ecc_value_type> _analytical;

        [XmlIgnore]
        private List<Ecc_value_type> _physical;
		
		[XmlIgnore]
        private List<XmlAttribute> _anyAttribute;

		#region Constructors

        public Eccentricity_type()
        {
            this._analytical = new List<Ecc_value_type>();
            this._physical = new List<Ecc_value_type>();
            this._anyAttribute = new List<XmlAttribute>();
        }

        #endregion
    }
}
