/*
 * Describes a plate by an int height attribute, always written, and an optional welds child of
 * type Hardened_welds_2types with two leg sizes; a null Welds is left out.
 */
using System;
using System.ComponentModel;
using System.Xml.Serialization;

namespace PribeDex.Interop.StruXml.Data
{
	[Serializable()]
	[DesignerCategory("code")]
	[XmlType("plate_3d_2hw", Namespace = "urn:pribedex")]
	[XmlRoot("plate_3d_2hw", Namespace = "urn:pribedex", IsNullable = true)]
	public class Plate_3d_2hw
	{
		private Hardened_welds_2types weldsField;
		private int heightField;
		[XmlElement("welds")]
		public Hardened_welds_2types Welds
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

		[XmlAttribute(AttributeName = "height")]
		public int Height
		{
			get
			{
				return heightField;
			}

			set
			{
				heightField = value;
			}

		}
	}
}
