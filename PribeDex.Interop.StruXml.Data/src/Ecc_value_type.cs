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
	[XmlType("ecc_value_type", Namespace="urn:pribedex")]
	[DebuggerDisplay("{DebuggerDisplay, nq}")]
	public class Ecc_value_type 
	{
		public Ecc_value_type(Point_type_3d point)
	    {
	        this.X = point.X;
	        this.Y = point.Y;
	        this.Z = point.Z;
	    }
	    
		[XmlAttribute("x")]
        public double X { get; set; }

        [XmlAttribute("y")]
        public double Y { get; set; }

        [XmlAttribute("z")]
        public double Z { get; set; }
		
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
        private List<XmlAttribute> _anyAttribute;

		#region Constructors

        public Ecc_value_type()
        {
            this._anyAttribute = new List<XmlAttribute>();
        }

        #endregion
    }
}
