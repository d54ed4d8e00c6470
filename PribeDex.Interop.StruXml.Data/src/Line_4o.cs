/*
 * Describes one bolt line through three attributes, items, offset and to, with no child elements.
 * It appears inside Divided_lines_4o as a line_of_even_bolts element.
 */
using System;
using System.ComponentModel;
using System.Xml.Serialization;

namespace PribeDex.Interop.StruXml.Data
{
	[Serializable()]
	[DesignerCategory("code")]
	[XmlType("line_4o", Namespace = "urn:pribedex")]
	[XmlRoot("line_4o", Namespace = "urn:pribedex", IsNullable = true)]
	public class Line_4o
	{
		private Max_4_even_bolts itemsField;
		private int offsetField;
		private Bolt_line_4offsets toField;
		[XmlAttribute(AttributeName = "items")]
		public Max_4_even_bolts Items
		{
			get
			{
				return itemsField;
			}

			set
			{
				itemsField = value;
			}

		}

		/// <summary>
		/// Offset is an int with no default, so it is always written, as 0 when unset.
		/// </summary>
		[XmlAttribute(AttributeName = "offset")]
		public int Offset
		{
			get
			{
				return offsetField;
			}

			set
			{
				offsetField = value;
			}

		}

		[XmlAttribute(AttributeName = "to")]
		public Bolt_line_4offsets To
		{
			get
			{
				return toField;
			}

			set
			{
				toField = value;
			}

		}

	}
}
