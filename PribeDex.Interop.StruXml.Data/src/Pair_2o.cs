/*
 * Describes a bolt pair by attributes only: quality, type, prestress and flip flags, a distance
 * and two offsets. Prestress and flip start false in the constructor, matching their DefaultValue,
 * so they are written only when true and read as false when absent.
 */
using System;
using System.ComponentModel;
using System.Xml.Serialization;

namespace PribeDex.Interop.StruXml.Data
{
	[Serializable()]
	[DesignerCategory("code")]
	[XmlType("pair_2o", Namespace = "urn:pribedex")]
	[XmlRoot("pair_2o", Namespace = "urn:pribedex", IsNullable = true)]
	public class Pair_2o
	{
		private Bolt_quality qualityField;
		private Bolt_type typeField;
		private bool presteressField;
		private bool flipField;
		private int distanceField;
		private int offset1Field;
		private int offset2Field;
		public Pair_2o()
		{
			this.presteressField = false;
			this.flipField = false;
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

		/// <summary>
		/// The attribute name keeps the spelling presteress, so input must use that exact name to
		/// be read.
		/// </summary>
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
		/// Distance, Offset1 and Offset2 are ints with no default or Specified switch, so all three
		/// are always written, as 0 when never set.
		/// </summary>
		[XmlAttribute(AttributeName = "distance")]
		public int Distance
		{
			get
			{
				return distanceField;
			}

			set
			{
				distanceField = value;
			}

		}

		[XmlAttribute(AttributeName = "offset1")]
		public int Offset1
		{
			get
			{
				return offset1Field;
			}

			set
			{
				offset1Field = value;
			}

		}

		[XmlAttribute(AttributeName = "offset2")]
		public int Offset2
		{
			get
			{
				return offset2Field;
			}

			set
			{
				offset2Field = value;
			}

		}
	}
}
