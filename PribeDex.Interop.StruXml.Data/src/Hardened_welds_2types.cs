/*
 * Works like Hardened_welds but with two leg sizes, leg1 and leg2, always written as int
 * attributes. horizontal_welds is written only while Horizontal_weldsSpecified is true, and
 * reading that attribute sets the flag.
 */
using System;
using System.ComponentModel;
using System.Xml.Serialization;

namespace PribeDex.Interop.StruXml.Data
{
	[Serializable()]
	[DesignerCategory("code")]
	[XmlType("hardened_welds_2types", Namespace = "urn:pribedex")]
	[XmlRoot("hardened_welds_2types", Namespace = "urn:pribedex", IsNullable = true)]
	public class Hardened_welds_2types
	{
		private int leg1Field;
		private int leg2Field;
		private Horizontal_welds horizontal_weldsField;
		private bool horizontal_weldsFieldSpecified;
		[XmlAttribute(AttributeName = "leg1")]
		public int Leg1
		{
			get
			{
				return leg1Field;
			}

			set
			{
				leg1Field = value;
			}

		}

		[XmlAttribute(AttributeName = "leg2")]
		public int Leg2
		{
			get
			{
				return leg2Field;
			}

			set
			{
				leg2Field = value;
			}

		}

		[XmlAttribute(AttributeName = "horizontal_welds")]
		public Horizontal_welds Horizontal_welds
		{
			get
			{
				return horizontal_weldsField;
			}

			set
			{
				horizontal_weldsField = value;
				// Setting the value marks it specified, so even a default-valued assignment is
				// written; clear the flag after the last assignment to omit it.
				this.Horizontal_weldsSpecified = true;
			}

		}

		[XmlIgnore()]
		public bool Horizontal_weldsSpecified
		{
			get
			{
				return horizontal_weldsFieldSpecified;
			}

			set
			{
				horizontal_weldsFieldSpecified = value;
			}

		}
	}
}
