/*
 * Describes a plate by two int attributes, height and welds_leg, both always written and 0 when
 * unset. The weld is a single leg size rather than a nested welds element as in Plate_3d_1hw.
 */
using System;
using System.ComponentModel;
using System.Xml.Serialization;

namespace PribeDex.Interop.StruXml.Data
{
	[Serializable()]
	[DesignerCategory("code")]
	[XmlType("plate_3d_1w", Namespace = "urn:pribedex")]
	[XmlRoot("plate_3d_1w", Namespace = "urn:pribedex", IsNullable = true)]
	public class Plate_3d_1w
	{
		private int heightField;
		private int welds_legField;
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

		[XmlAttribute(AttributeName = "welds_leg")]
		public int Welds_leg
		{
			get
			{
				return welds_legField;
			}

			set
			{
				welds_legField = value;
			}

		}
	}
}
