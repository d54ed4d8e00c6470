/*
 * Describes a bolt group as a list of bolt lines plus shared attributes for quality, type,
 * prestress, flip, division and shift. Each Line_4o in the list becomes its own line_of_even_bolts
 * element directly inside this one, with no wrapper element.
 */
using System;
using System.ComponentModel;
using System.Xml.Serialization;

namespace PribeDex.Interop.StruXml.Data
{
	[Serializable()]
	[DesignerCategory("code")]
	[XmlType("divided_lines_4o", Namespace = "urn:pribedex")]
	[XmlRoot("divided_lines_4o", Namespace = "urn:pribedex", IsNullable = true)]
	public class Divided_lines_4o
	{
		private System.Collections.Generic.List<Line_4o> line_of_even_boltsField;
		private Bolt_quality qualityField;
		private Bolt_type typeField;
		private bool presteressField;
		private bool flipField;
		private int divisionField;
		private int shiftField;
		/// <summary>
		/// Sets both flags to false, matching their DefaultValue. False flags are therefore left
		/// out when written, and a missing attribute reads back as false.
		/// </summary>
		public Divided_lines_4o()
		{
			this.presteressField = false;
			this.flipField = false;
		}

		/// <summary>
		/// A null or empty list writes no line_of_even_bolts elements; list order is kept as
		/// element order.
		/// </summary>
		[XmlElement("line_of_even_bolts")]
		public System.Collections.Generic.List<Line_4o> Line_of_even_bolts
		{
			get
			{
				return line_of_even_boltsField;
			}

			set
			{
				line_of_even_boltsField = value;
			}

		}

		[XmlAttribute(AttributeName = "quality")]
		public Bolt_quality Quality
		{
			get
			{
				return qualityField;
			}

			set
			{
				qualityField = value;
			}

		}

		[XmlAttribute(AttributeName = "type")]
		public Bolt_type Type
		{
			get
			{
				return typeField;
			}

			set
			{
				typeField = value;
			}

		}

		[XmlAttribute(AttributeName = "presteress")]
		[DefaultValue(false)]
		public bool Presteress
		{
			get
			{
				return presteressField;
			}

			set
			{
				presteressField = value;
			}

		}

		[XmlAttribute(AttributeName = "flip")]
		[DefaultValue(false)]
		public bool Flip
		{
			get
			{
				return flipField;
			}

			set
			{
				flipField = value;
			}

		}

		/// <summary>
		/// Division and Shift are ints without defaults, so both are always written, as 0 when
		/// unset.
		/// </summary>
		[XmlAttribute(AttributeName = "division")]
		public int Division
		{
			get
			{
				return divisionField;
			}

			set
			{
				divisionField = value;
			}

		}

		[XmlAttribute(AttributeName = "shift")]
		public int Shift
		{
			get
			{
				return shiftField;
			}

			set
			{
				shiftField = value;
			}

		}
	}
}
