/*
 * Describes a plate by material, thickness and overhang3 attributes plus an optional welds child
 * element of type Welds_2types. Material and Welds are left out when null; Thickness and Overhang3
 * are ints and always written, as 0 when unset.
 */
using System;
using System.ComponentModel;
using System.Xml.Serialization;

namespace PribeDex.Interop.StruXml.Data
{
	[Serializable()]
	[DesignerCategory("code")]
	[XmlType("plate_1d3o_2w", Namespace = "urn:pribedex")]
	[XmlRoot("plate_1d3o_2w", Namespace = "urn:pribedex", IsNullable = true)]
	public class Plate_1d3o_2w
	{
		private Welds_2types weldsField;
		/// <summary>
		/// A free string, with no check here against any list of grades.
		/// </summary>
		private string materialField;
		private int thicknessField;
		private int overhang3Field;
		[XmlElement("welds")]
		public Welds_2types Welds
		{
			get
			{
				return weldsField;
			}

			set
			{
				weldsField = value;
			}

		}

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

		[XmlAttribute(AttributeName = "overhang3")]
		public int Overhang3
		{
			get
			{
				return overhang3Field;
			}

			set
			{
				overhang3Field = value;
			}

		}
	}
}
