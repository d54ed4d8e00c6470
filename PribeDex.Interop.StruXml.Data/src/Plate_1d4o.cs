/*
 * Describes a plate by attributes only: a material string, left out when null, and thickness and
 * overhang4 ints, always written and 0 when unset. Unlike Plate_1d3o_2w, it has no welds element.
 */
using System;
using System.ComponentModel;
using System.Xml.Serialization;

namespace PribeDex.Interop.StruXml.Data
{
	[Serializable()]
	[DesignerCategory("code")]
	[XmlType("plate_1d4o", Namespace = "urn:pribedex")]
	[XmlRoot("plate_1d4o", Namespace = "urn:pribedex", IsNullable = true)]
	public class Plate_1d4o
	{
		private string materialField;
		private int thicknessField;
		private int overhang4Field;
		[XmlAttribute(AttributeName = "material")]
		public string Material
		{
			get
			{
				return materialField;
			}

			set
			{
				materialField = value;
			}

		}

		[XmlAttribute(AttributeName = "thickness")]
		public int Thickness
		{
			get
			{
				return thicknessField;
			}

			set
			{
				thicknessField = value;
			}

		}

		[XmlAttribute(AttributeName = "overhang4")]
		public int Overhang4
		{
			get
			{
				return overhang4Field;
			}

			set
			{
				overhang4Field = value;
			}

		}
	}
}
