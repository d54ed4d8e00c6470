/*
 * Describes a plate by an int height attribute, always written, and an optional welds child of
 * type Hardened_welds, left out when null.
 */
using System;
using System.ComponentModel;
using System.Xml.Serialization;

namespace PribeDex.Interop.StruXml.Data
{
	[Serializable()]
	[DesignerCategory("code")]
	[XmlType("plate_3d_1hw", Namespace = "urn:pribedex")]
	[XmlRoot("plate_3d_1hw", Namespace = "urn:pribedex", IsNullable = true)]
	public class Plate_3d_1hw
	{
		private Hardened_welds weldsField;
		private int heightField;
		[XmlElement("welds")]
		public Hardened_welds Welds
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
